using MELDADEX.APP.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// An interface that a module offers: its menu items and main-menu tools.
    /// </summary>
    public abstract class ModuleAppBase
    {
        /// <summary>
        /// Creates the interface.
        /// </summary>
        /// <param name="number">Number of the main interface it makes or extends</param>
        protected ModuleAppBase(int number)
        {
            this.Number = number;
        }

        /// <summary>
        /// Number of the main interface.
        /// </summary>
        public int Number { get; }

        /// <summary>
        /// Items it adds to the main interface's group.
        /// </summary>
        public virtual rrAppMenuItem[] MenuItems => null;

        /// <summary>
        /// Tools it adds to the main menu.
        /// </summary>
        public virtual rrMainMenuItem[] MainMenuItems => null;
    }

    /// <summary>
    /// A main interface: a group of the navigation bar, which extensions of other modules join.
    /// </summary>
    public abstract class ModuleAppMainBase : ModuleAppBase
    {
        private readonly List<ModuleAppExtBase> extensions = new List<ModuleAppExtBase>();

        /// <summary>
        /// Creates the main interface.
        /// </summary>
        protected ModuleAppMainBase(int number, string title) : base(number)
        {
            this.Title = title;
        }

        /// <summary>
        /// Title of its group.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Whether it is shown.
        /// </summary>
        public virtual bool Enabled => true;

        /// <summary>
        /// Number of an existing group to add its items to, or null for a group of its own.
        /// </summary>
        public virtual int? AddToExisting => null;

        /// <summary>
        /// Image of its group.
        /// </summary>
        public virtual Image GroupImage => null;

        /// <summary>
        /// Whether its items are shown as a tree rather than a list.
        /// </summary>
        public virtual bool HasTreeLevel => false;

        /// <summary>
        /// The extensions joined to it.
        /// </summary>
        public IEnumerable<ModuleAppExtBase> Extensions => extensions;

        /// <summary>
        /// Joins an extension to it.
        /// </summary>
        public void AddExtension(ModuleAppExtBase extension)
        {
            if (extension != null)
                extensions.Add(extension);
        }
    }

    /// <summary>
    /// An extension: items that a module adds to another module's main interface.
    /// </summary>
    public abstract class ModuleAppExtBase : ModuleAppBase
    {
        /// <summary>
        /// Creates the extension of the main interface with the given number.
        /// </summary>
        protected ModuleAppExtBase(int number) : base(number)
        {
        }
    }
}
