// Stand-in for the Infragistics toolbar tools (ToolBase, ButtonTool, PopupMenuTool, SharedProps,
// InstanceProps, ToolsCollection), written from how the main window uses them.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>Properties shared by a tool and all its placements; a change shows at once.</summary>
    public class SharedProps
    {
        private string caption;
        private string toolTipTitle;
        private bool visible = true;
        private bool enabled = true;
        private Shortcut shortcut;

        internal SharedProps()
        {
            AppearancesSmall.Appearance.Changed += (sender, e) => Apply();
        }

        /// <summary>Gets or sets the text shown.</summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; Apply(); }
        }

        /// <summary>Gets or sets the tooltip.</summary>
        public string ToolTipTitle
        {
            get { return toolTipTitle; }
            set { toolTipTitle = value; Apply(); }
        }

        /// <summary>Gets or sets whether the tool is shown.</summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Apply(); }
        }

        /// <summary>Gets or sets whether the tool can be clicked.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Apply(); }
        }

        /// <summary>Gets or sets the keys that click the tool.</summary>
        public Shortcut Shortcut
        {
            get { return shortcut; }
            set { shortcut = value; Apply(); }
        }

        /// <summary>Gets the appearance whose image is shown beside the caption.</summary>
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();

        /// <summary>The strip items showing the tool now.</summary>
        internal List<ToolStripItem> Items { get; } = new List<ToolStripItem>();

        internal void Apply()
        {
            Items.ForEach(Apply);
        }

        internal void Apply(ToolStripItem item)
        {
            item.Text = caption;
            item.ToolTipText = toolTipTitle;
            item.Visible = visible;
            item.Enabled = enabled;
            item.Image = AppearancesSmall.Appearance.GetImage(null);
            if (item is ToolStripMenuItem menuItem)
            {
                menuItem.ShortcutKeys = ToolStripManager.IsValidShortcut((Keys)shortcut) ? (Keys)shortcut : Keys.None;
            }
            else if (item is ShortcutButton button)
            {
                button.ShortcutKeys = (Keys)shortcut;
            }
        }
    }

    /// <summary>Properties of one placement of a tool.</summary>
    public class InstanceProps
    {
        private readonly ToolBase tool;
        private bool isFirstInGroup;

        internal InstanceProps(ToolBase tool)
        {
            this.tool = tool;
        }

        /// <summary>Gets or sets whether a separator comes before the tool.</summary>
        public bool IsFirstInGroup
        {
            get { return isFirstInGroup; }
            set { isFirstInGroup = value; tool.Manager?.Rebuild(); }
        }
    }

    /// <summary>A tool: defined once in the manager's tools, placed in ribbon groups and menus by key.</summary>
    public abstract class ToolBase : KeyedSubObjectBase
    {
        /// <summary>Creates a tool with a key.</summary>
        protected ToolBase(string key)
        {
            Key = key;
            SharedProps = new SharedProps();
            InstanceProps = new InstanceProps(this);
        }

        /// <summary>Gets the properties shared by all placements.</summary>
        public SharedProps SharedProps { get; }

        /// <summary>Gets the properties of this placement.</summary>
        public InstanceProps InstanceProps { get; private set; }

        internal UltraToolbarsManager Manager { get; set; }

        internal ToolBase CreateInstance()
        {
            // The copy shares the shared properties and, for a menu, its tools.
            var instance = (ToolBase)MemberwiseClone();
            instance.InstanceProps = new InstanceProps(instance);
            return instance;
        }
    }

    /// <summary>A tool clicked like a button; a click raises the manager's ToolClick.</summary>
    public class ButtonTool : ToolBase
    {
        /// <summary>Creates a button tool with a key.</summary>
        public ButtonTool(string key)
            : base(key)
        {
        }
    }

    /// <summary>A tool that drops down a menu of other tools.</summary>
    public class PopupMenuTool : ToolBase
    {
        /// <summary>Creates a menu tool with a key.</summary>
        public PopupMenuTool(string key)
            : base(key)
        {
            Tools = new ToolsCollection(() => Manager);
        }

        /// <summary>Gets the tools in the menu.</summary>
        public ToolsCollection Tools { get; }
    }

    /// <summary>Keyed tools: the manager's definitions, or the placements in a ribbon group or menu.</summary>
    public class ToolsCollection : KeyedSubObjectsCollectionBase<ToolBase>
    {
        private readonly Func<UltraToolbarsManager> manager;

        internal ToolsCollection(Func<UltraToolbarsManager> manager)
        {
            this.manager = manager;
        }

        /// <summary>Adds a tool.</summary>
        public void Add(ToolBase tool)
        {
            InsertItem(tool);
            tool.Manager = manager();
            if (tool.Manager != null && tool.Manager.Tools != this)
            {
                // Only placements show; a definition alone changes nothing on the strip.
                tool.Manager.Rebuild();
            }
        }

        /// <summary>Places the manager's tool with a key here.</summary>
        public ToolBase AddTool(string key)
        {
            UltraToolbarsManager owner = manager() ?? throw new InvalidOperationException("Add the group or menu to a toolbars manager before placing tools in it.");
            ToolBase instance = owner.Tools[key].CreateInstance();
            Add(instance);
            return instance;
        }
    }

    /// <summary>A strip button that clicks itself on its shortcut keys.</summary>
    internal sealed class ShortcutButton : ToolStripButton
    {
        internal Keys ShortcutKeys { get; set; }

        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            if (ShortcutKeys != Keys.None && keyData == ShortcutKeys && Enabled && Available)
            {
                PerformClick();
                return true;
            }

            return base.ProcessCmdKey(ref m, keyData);
        }
    }
}
