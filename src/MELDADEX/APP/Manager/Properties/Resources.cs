using System.Drawing;

namespace MELDADEX.APP.Manager.Properties
{
    /// <summary>
    /// Images of the main window's trees; blank placeholders.
    /// </summary>
    internal static class Resources
    {
        /// <summary>Image of a collapsed tree folder.</summary>
        internal static Bitmap treeCollapsed => new Bitmap(10, 10);

        /// <summary>Image of an expanded tree folder.</summary>
        internal static Bitmap treeExpanded => new Bitmap(10, 10);

        /// <summary>Image of a report folder.</summary>
        internal static Bitmap folderImage => new Bitmap(16, 16);

        /// <summary>Icon of a report file.</summary>
        internal static Icon reportFile => Icon.FromHandle(new Bitmap(16, 16).GetHicon());
    }
}
