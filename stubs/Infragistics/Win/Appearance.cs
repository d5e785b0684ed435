// Stand-in for the Infragistics shared appearance types (DefaultableBoolean, UIElementBorderStyle,
// Appearance, UIElement), written from how the main window uses them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>A boolean setting that may be left at its default.</summary>
    public enum DefaultableBoolean
    {
        /// <summary>Not set.</summary>
        Default,
        /// <summary>True.</summary>
        True,
        /// <summary>False.</summary>
        False
    }

    /// <summary>The border of an element.</summary>
    public enum UIElementBorderStyle
    {
        /// <summary>The default border.</summary>
        Default,
        /// <summary>No border.</summary>
        None,
        /// <summary>A raised border.</summary>
        Raised
    }

    /// <summary>Colours and image of an element; a new image shows at once.</summary>
    public class Appearance
    {
        private object image;

        internal event EventHandler Changed;

        /// <summary>Gets or sets the image: an Image, an Icon, or an index into the control's image list.</summary>
        public object Image
        {
            get { return image; }
            set { image = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Gets or sets the background colour (kept, not drawn).</summary>
        public Color BackColor { get; set; }

        /// <summary>Gets or sets the text colour (kept, not drawn).</summary>
        public Color ForeColor { get; set; }

        /// <summary>Gets or sets the border colour (kept, not drawn).</summary>
        public Color BorderColor { get; set; }

        internal Image GetImage(ImageList list) => Resolve(image, list);

        internal static Image Resolve(object value, ImageList list)
        {
            if (value is Image picture)
            {
                return picture;
            }

            if (value is Icon icon)
            {
                return icon.ToBitmap();
            }

            int index = value is IConvertible && !(value is string) ? Convert.ToInt32(value) : -1;
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }
    }

    /// <summary>Holds the appearance used for small images.</summary>
    public class AppearanceHolder
    {
        /// <summary>Gets the appearance.</summary>
        public Appearance Appearance { get; } = new Appearance();
    }

    /// <summary>A part of a control found by position; it knows its parent part and what it shows.</summary>
    public class UIElement
    {
        private readonly object context;

        internal UIElement(UIElement parent, object context, Rectangle rect)
        {
            Parent = parent;
            this.context = context;
            Rect = rect;
        }

        /// <summary>Gets the part holding this one, or null.</summary>
        public UIElement Parent { get; }

        internal Rectangle Rect { get; }

        /// <summary>Gives the first object of a type that this part or a parent part shows, or null.</summary>
        public object GetContext(Type type)
        {
            for (UIElement element = this; element != null; element = element.Parent)
            {
                if (type.IsInstanceOfType(element.context))
                {
                    return element.context;
                }
            }

            return null;
        }

        /// <summary>Gives the innermost part at a point, or null outside.</summary>
        public virtual UIElement ElementFromPoint(Point point) => Rect.Contains(point) ? this : null;
    }
}
