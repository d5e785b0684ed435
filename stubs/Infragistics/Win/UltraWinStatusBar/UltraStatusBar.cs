// Stand-in for the Infragistics UltraStatusBar control and its panels.
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinStatusBar
{
    /// <summary>How a status panel takes its width.</summary>
    public enum PanelSizingMode
    {
        /// <summary>The width of its text.</summary>
        Automatic,
        /// <summary>The space the other panels leave.</summary>
        Spring
    }

    /// <summary>A status bar showing its keyed panels in order, each as a status label named by its key.</summary>
    public class UltraStatusBar : StatusStrip
    {
        /// <summary>Creates an empty status bar.</summary>
        public UltraStatusBar()
        {
            Panels = new StatusPanelsCollection(this);
            ShowItemToolTips = true;
        }

        /// <summary>Gets the panels.</summary>
        public StatusPanelsCollection Panels { get; }
    }

    /// <summary>A panel of the status bar.</summary>
    public class UltraStatusPanel : KeyedSubObjectBase
    {
        internal UltraStatusPanel(string key)
        {
            Key = key;
            Label = new ToolStripStatusLabel { Name = key, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, BorderSides = ToolStripStatusLabelBorderSides.Left };
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        /// <summary>Gets or sets the tooltip.</summary>
        public string ToolTipText
        {
            get { return Label.ToolTipText; }
            set { Label.ToolTipText = value; }
        }

        /// <summary>Gets or sets how the panel takes its width.</summary>
        public PanelSizingMode SizingMode
        {
            get { return Label.Spring ? PanelSizingMode.Spring : PanelSizingMode.Automatic; }
            set { Label.Spring = value == PanelSizingMode.Spring; }
        }

        internal ToolStripStatusLabel Label { get; }
    }

    /// <summary>The keyed panels of a status bar.</summary>
    public class StatusPanelsCollection : KeyedSubObjectsCollectionBase<UltraStatusPanel>
    {
        private readonly UltraStatusBar bar;

        internal StatusPanelsCollection(UltraStatusBar bar)
        {
            this.bar = bar;
        }

        /// <summary>Adds a new panel with a key after the others.</summary>
        public UltraStatusPanel Add(string key)
        {
            var panel = new UltraStatusPanel(key);
            InsertItem(panel);
            bar.Items.Add(panel.Label);
            return panel;
        }
    }
}
