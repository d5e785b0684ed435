using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Creates objects from their type names.
    /// </summary>
    public static class ObjectFactory
    {
        /// <summary>
        /// Creates an object of the type with the given assembly-qualified name.
        /// </summary>
        public static object GetObject(string typeName)
        {
            return Activator.CreateInstance(Type.GetType(typeName, true));
        }
    }
}
