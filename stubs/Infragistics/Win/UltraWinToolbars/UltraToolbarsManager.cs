// Stand-in for the Infragistics UltraToolbarsManager component and UltraToolbarsDockArea control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>The edge of the form a dock area sits on.</summary>
    public enum DockedPosition
    {
        /// <summary>Top edge.</summary>
        Top,
        /// <summary>Bottom edge.</summary>
        Bottom,
        /// <summary>Left edge.</summary>
        Left,
        /// <summary>Right edge.</summary>
        Right
    }

    /// <summary>Handles <see cref="UltraToolbarsManager.ToolClick"/>.</summary>
    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    /// <summary>Data of <see cref="UltraToolbarsManager.ToolClick"/>.</summary>
    public class ToolClickEventArgs : EventArgs
    {
        internal ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        /// <summary>Gets the clicked tool.</summary>
        public ToolBase Tool { get; }
    }

    /// <summary>
    /// Shows its ribbon on its form as a tool strip wrapped into rows: each tab's caption in bold,
    /// then its visible groups, each a caption and its tools (a menu tool drops down its tools). A
    /// click on a button tool raises <see cref="ToolClick"/>. Strip items are named by their keys.
    /// </summary>
    public class UltraToolbarsManager : Component
    {
        private static readonly List<UltraToolbarsManager> managers = new List<UltraToolbarsManager>();
        private readonly ToolStrip strip = new ToolStrip { Name = "Ribbon", GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, LayoutStyle = ToolStripLayoutStyle.Flow };
        private readonly List<SharedProps> shown = new List<SharedProps>();
        private ContainerControl container;
        private int updateDepth;
        private bool pending;
        private bool inClick;

        /// <summary>Creates a manager owned by a components container.</summary>
        public UltraToolbarsManager(IContainer container)
        {
            container.Add(this);
            Tools = new ToolsCollection(() => this);
            Ribbon = new Ribbon(this);
            lock (managers)
            {
                managers.Add(this);
            }
            Disposed += (sender, e) => { lock (managers) { managers.Remove(this); } };

            // The strip wraps its items into rows; the top dock area follows its height.
            strip.SizeChanged += (sender, e) => TopArea?.SetHeight(strip);
        }

        /// <summary>Raised when a button tool is clicked.</summary>
        public event ToolClickEventHandler ToolClick;

        /// <summary>Gets or sets the form the strip shows on (in its top dock area, if it has one).</summary>
        public ContainerControl DockWithinContainer
        {
            get { return container; }
            set { container = value; Rebuild(); }
        }

        /// <summary>Gets the tool definitions.</summary>
        public ToolsCollection Tools { get; }

        /// <summary>Gets the ribbon.</summary>
        public Ribbon Ribbon { get; }

        /// <summary>Gets the manager docked within the active MDI child of this manager's form, or null.</summary>
        public UltraToolbarsManager ActiveMdiChildManager
        {
            get
            {
                Form child = (container as Form)?.ActiveMdiChild;
                lock (managers)
                {
                    return child == null ? null : managers.Find(manager => manager.container == child);
                }
            }
        }

        internal UltraToolbarsDockArea TopArea { get; set; }

        /// <summary>Holds changes back until the matching <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            updateDepth++;
        }

        /// <summary>Shows the changes held back since <see cref="BeginUpdate"/>.</summary>
        public void EndUpdate()
        {
            if (updateDepth > 0 && --updateDepth == 0 && pending)
            {
                Rebuild();
            }
        }

        internal void Rebuild()
        {
            if (updateDepth > 0 || inClick || container == null)
            {
                pending = true;
                return;
            }

            pending = false;
            shown.ForEach(props => props.Items.Clear());
            shown.Clear();
            Control host = TopArea ?? (Control)container;
            if (strip.Parent != host)
            {
                host.Controls.Add(strip);
            }

            strip.Items.Clear();
            foreach (RibbonTab tab in Ribbon.Tabs)
            {
                strip.Items.Add(new ToolStripLabel(tab.Caption ?? tab.Key) { Name = tab.Key, Font = new Font(strip.Font, FontStyle.Bold) });
                foreach (RibbonGroup group in tab.Groups)
                {
                    if (group.Visible)
                    {
                        strip.Items.Add(new ToolStripSeparator());
                        strip.Items.Add(new ToolStripLabel((group.Caption ?? group.Key) + ":") { Name = group.Key, ForeColor = SystemColors.HotTrack });
                        AddItems(strip.Items, group.Tools, false);
                    }
                }
            }

            strip.Visible = Ribbon.Tabs.Count > 0;
            TopArea?.SetHeight(strip);
        }

        private void AddItems(ToolStripItemCollection items, ToolsCollection tools, bool inMenu)
        {
            foreach (ToolBase tool in tools)
            {
                if (tool.InstanceProps.IsFirstInGroup && items.Count > 0)
                {
                    items.Add(new ToolStripSeparator());
                }

                ToolStripItem item;
                if (tool is PopupMenuTool menu)
                {
                    var dropDown = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
                    AddItems(dropDown.DropDownItems, menu.Tools, true);
                    item = dropDown;
                }
                else
                {
                    item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ShortcutButton();
                    item.Click += (sender, e) => RunClick(() => ToolClick?.Invoke(this, new ToolClickEventArgs(tool)));
                }

                item.Name = tool.Key;
                tool.SharedProps.Items.Add(item);
                tool.SharedProps.Apply(item);
                shown.Add(tool.SharedProps);
                items.Add(item);
            }
        }

        private void RunClick(Action action)
        {
            // A rebuild asked for during a click waits until after it, so the clicked item is
            // not removed under its own event.
            inClick = true;
            try
            {
                action();
            }
            finally
            {
                inClick = false;
                if (pending && container.IsHandleCreated)
                {
                    container.BeginInvoke(new MethodInvoker(Rebuild));
                }
                else if (pending)
                {
                    Rebuild();
                }
            }
        }
    }

    /// <summary>A plain panel along an edge of the form; the top one holds the manager's strip.</summary>
    public class UltraToolbarsDockArea : Panel
    {
        private DockedPosition dockedPosition;
        private UltraToolbarsManager manager;

        /// <summary>Gets or sets the edge, which also sets Dock.</summary>
        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set { dockedPosition = value; Register(); }
        }

        /// <summary>Gets or sets the manager whose strip a top area holds.</summary>
        public UltraToolbarsManager ToolbarsManager
        {
            get { return manager; }
            set { manager = value; Register(); }
        }

        internal void SetHeight(ToolStrip strip)
        {
            // Visible reads false until the form shows, so the strip's items tell whether it shows.
            Height = strip.Items.Count > 0 ? strip.GetPreferredSize(new Size(ClientSize.Width, 0)).Height : 0;
        }

        private void Register()
        {
            Dock = dockedPosition == DockedPosition.Top ? DockStyle.Top : dockedPosition == DockedPosition.Bottom ? DockStyle.Bottom : dockedPosition == DockedPosition.Left ? DockStyle.Left : DockStyle.Right;
            if (dockedPosition != DockedPosition.Top)
            {
                Size = Size.Empty;
            }
            else if (manager != null)
            {
                manager.TopArea = this;
                manager.Rebuild();
            }
        }
    }
}
