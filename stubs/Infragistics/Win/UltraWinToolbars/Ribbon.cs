// Stand-in for the Infragistics ribbon (Ribbon, RibbonTab, RibbonGroup and their collections).
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>The ribbon of a toolbars manager: keyed tabs of keyed groups of tools.</summary>
    public class Ribbon
    {
        internal Ribbon(UltraToolbarsManager manager)
        {
            Tabs = new RibbonTabsCollection(manager);
        }

        /// <summary>Gets the tabs.</summary>
        public RibbonTabsCollection Tabs { get; }
    }

    /// <summary>A ribbon tab.</summary>
    public class RibbonTab : KeyedSubObjectBase
    {
        private string caption;

        /// <summary>Creates a tab with a key.</summary>
        public RibbonTab(string key)
        {
            Key = key;
            Groups = new RibbonGroupsCollection(this);
        }

        /// <summary>Gets or sets the text on the tab.</summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; Manager?.Rebuild(); }
        }

        /// <summary>Gets the groups.</summary>
        public RibbonGroupsCollection Groups { get; }

        internal UltraToolbarsManager Manager { get; set; }
    }

    /// <summary>A group of tools on a ribbon tab.</summary>
    public class RibbonGroup : KeyedSubObjectBase
    {
        private string caption;
        private bool visible = true;

        /// <summary>Creates a group with a key.</summary>
        public RibbonGroup(string key)
        {
            Key = key;
            Tools = new ToolsCollection(() => Tab?.Manager);
        }

        /// <summary>Gets or sets the text shown before the group's tools.</summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; Tab?.Manager?.Rebuild(); }
        }

        /// <summary>Gets or sets whether the group is shown.</summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Tab?.Manager?.Rebuild(); }
        }

        /// <summary>Gets the tools placed in the group.</summary>
        public ToolsCollection Tools { get; }

        internal RibbonTab Tab { get; set; }
    }

    /// <summary>The keyed tabs of a ribbon.</summary>
    public class RibbonTabsCollection : KeyedSubObjectsCollectionBase<RibbonTab>
    {
        private readonly UltraToolbarsManager manager;

        internal RibbonTabsCollection(UltraToolbarsManager manager)
        {
            this.manager = manager;
        }

        /// <summary>Adds a tab.</summary>
        public void Add(RibbonTab tab)
        {
            InsertItem(tab);
            tab.Manager = manager;
            manager.Rebuild();
        }
    }

    /// <summary>The keyed groups of a ribbon tab.</summary>
    public class RibbonGroupsCollection : KeyedSubObjectsCollectionBase<RibbonGroup>
    {
        private readonly RibbonTab tab;

        internal RibbonGroupsCollection(RibbonTab tab)
        {
            this.tab = tab;
        }

        /// <summary>Adds a group.</summary>
        public void Add(RibbonGroup group)
        {
            InsertItem(group);
            group.Tab = tab;
            tab.Manager?.Rebuild();
        }
    }
}
