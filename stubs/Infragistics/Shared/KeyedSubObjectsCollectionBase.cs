// Stand-in for the Infragistics keyed object and keyed collection base classes
// (KeyedSubObjectBase, KeyedSubObjectsCollectionBase), written from how the main window uses them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Shared
{
    /// <summary>An object that a keyed collection finds by its key.</summary>
    public abstract class KeyedSubObjectBase
    {
        /// <summary>Gets or sets the key; unique in a collection unless null or empty.</summary>
        public string Key { get; set; }
    }

    /// <summary>Ordered keyed items, found by position or by key (ignoring case); an unknown key throws.</summary>
    public abstract class KeyedSubObjectsCollectionBase<T> : IEnumerable<T> where T : KeyedSubObjectBase
    {
        /// <summary>The items in order.</summary>
        protected readonly List<T> List = new List<T>();

        /// <summary>Gets the number of items.</summary>
        public int Count => List.Count;

        /// <summary>Gets the item at a position.</summary>
        public T this[int index] => List[index];

        /// <summary>Gets the item with a key; throws <see cref="KeyNotFoundException"/> when there is none.</summary>
        public T this[string key]
        {
            get
            {
                int index = IndexOf(key);
                if (index < 0)
                {
                    throw new KeyNotFoundException($"The collection holds no item with the key '{key}'.");
                }

                return List[index];
            }
        }

        /// <summary>Tells whether an item has a key.</summary>
        public bool Exists(string key) => IndexOf(key) >= 0;

        private int IndexOf(string key) => string.IsNullOrEmpty(key) ? -1 : List.FindIndex(item => string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase));

        /// <summary>Returns an enumerator over the items.</summary>
        public IEnumerator<T> GetEnumerator() => List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Appends an item whose key is not held yet.</summary>
        protected void InsertItem(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (Exists(item.Key))
            {
                throw new ArgumentException($"The collection already holds an item with the key '{item.Key}'.", nameof(item));
            }

            List.Add(item);
        }
    }
}
