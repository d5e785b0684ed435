// Stand-in for the Infragistics explorer bar groups and items (UltraExplorerBarGroup,
// UltraExplorerBarItem, their settings and collections).
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>What a group shows.</summary>
    public enum GroupStyle
    {
        /// <summary>Its container when it has one, else its items.</summary>
        Default,
        /// <summary>Its items, each with a small image.</summary>
        SmallImagesWithText,
        /// <summary>Its container control.</summary>
        ControlContainer
    }

    /// <summary>How an item shows.</summary>
    public enum ItemStyle
    {
        /// <summary>A button.</summary>
        Default,
        /// <summary>A caption that takes no clicks.</summary>
        Label,
        /// <summary>A line between items.</summary>
        Separator
    }

    /// <summary>How an item looks under the mouse (kept, not drawn).</summary>
    public enum ItemHotTrackStyle
    {
        /// <summary>The default.</summary>
        Default,
        /// <summary>The whole item is highlighted.</summary>
        HighlightEntireItem
    }

    /// <summary>Settings of a group.</summary>
    public class GroupSettings
    {
        private readonly Action changed;
        private GroupStyle style;

        internal GroupSettings(Action changed)
        {
            this.changed = changed;
            AppearancesSmall.Appearance.Changed += (sender, e) => changed();
        }

        /// <summary>Gets or sets what the group shows.</summary>
        public GroupStyle Style
        {
            get { return style; }
            set { style = value; changed(); }
        }

        /// <summary>Gets or sets the text of a collapsed navigation pane (kept, not drawn).</summary>
        public string NavigationPaneCollapsedGroupAreaText { get; set; }

        /// <summary>Gets the appearance whose image the header shows.</summary>
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();
    }

    /// <summary>Settings of an item.</summary>
    public class ItemSettings
    {
        private readonly Action changed;
        private ItemStyle style;
        private DefaultableBoolean enabled;

        internal ItemSettings(Action changed)
        {
            this.changed = changed;
            AppearancesSmall.Appearance.Changed += (sender, e) => changed();
        }

        /// <summary>Gets or sets how the item shows.</summary>
        public ItemStyle Style
        {
            get { return style; }
            set { style = value; changed(); }
        }

        /// <summary>Gets or sets whether the item takes clicks; only False disables it.</summary>
        public DefaultableBoolean Enabled
        {
            get { return enabled; }
            set { enabled = value; changed(); }
        }

        /// <summary>Gets or sets the look under the mouse (kept, not drawn).</summary>
        public ItemHotTrackStyle HotTrackStyle { get; set; }

        /// <summary>Gets the appearance whose image the item shows.</summary>
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();
    }

    /// <summary>A group: a header button and, when open, its items or its container.</summary>
    public class UltraExplorerBarGroup : KeyedSubObjectBase
    {
        private string text;
        private bool visible = true;
        private bool enabled = true;
        private bool expanded = true;
        private UltraExplorerBarContainerControl container;

        internal UltraExplorerBarGroup(string key)
        {
            Key = key;
            Items = new ItemsCollection(this);
            Settings = new GroupSettings(Refresh);
            Header = new Button { Name = key, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
            Header.Click += (sender, e) => Bar?.OnHeaderClick(this);
            ItemsPanel = new Panel { AutoScroll = true, Visible = false };
            ItemsPanel.Resize += (sender, e) => LayoutItems();
        }

        /// <summary>Gets or sets the header text; the key shows while it is null.</summary>
        public string Text
        {
            get { return text; }
            set { text = value; Refresh(); }
        }

        /// <summary>Gets or sets whether the group shows.</summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Bar?.Relayout(); }
        }

        /// <summary>Gets or sets whether the header and content take input.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Refresh(); }
        }

        /// <summary>Gets or sets whether the group is open in the ExplorerBar style.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; Bar?.Relayout(); }
        }

        /// <summary>Gets or sets whether this is the bar's selected group; setting false does nothing.</summary>
        public bool Selected
        {
            get
            {
                return Bar?.SelectedGroup == this;
            }

            set
            {
                if (value)
                {
                    Bar.SelectedGroup = this;
                }
            }
        }

        /// <summary>Gets or sets the container control shown instead of items.</summary>
        public UltraExplorerBarContainerControl Container
        {
            get { return container; }
            set { container = value; Bar?.Adopt(value); Refresh(); }
        }

        /// <summary>Gets the items.</summary>
        public ItemsCollection Items { get; }

        /// <summary>Gets the settings.</summary>
        public GroupSettings Settings { get; }

        internal UltraExplorerBar Bar { get; set; }

        internal Button Header { get; }

        internal Panel ItemsPanel { get; }

        internal Control Content => container != null && Settings.Style != GroupStyle.SmallImagesWithText ? container : (Control)ItemsPanel;

        internal int ItemsHeight { get; private set; }

        internal void Refresh()
        {
            Header.Text = text ?? Key;
            Header.Image = Settings.AppearancesSmall.Appearance.GetImage(Bar?.ImageListSmall);
            Header.Enabled = ItemsPanel.Enabled = enabled;
            if (container != null)
            {
                container.Enabled = enabled;
            }

            Bar?.Relayout();
        }

        internal void LayoutItems()
        {
            int y = ItemsPanel.AutoScrollPosition.Y;
            foreach (UltraExplorerBarItem item in Items)
            {
                item.Control.Visible = item.Visible;
                if (item.Visible)
                {
                    item.Control.SetBounds(0, y, ItemsPanel.ClientSize.Width, item.Control.Height);
                    y += item.Control.Height;
                }
            }

            ItemsHeight = y - ItemsPanel.AutoScrollPosition.Y;
        }
    }

    /// <summary>An item of a group, shown as a button, a label or a separator line.</summary>
    public class UltraExplorerBarItem : KeyedSubObjectBase
    {
        private string text;
        private bool visible = true;

        /// <summary>Creates an item without a key.</summary>
        public UltraExplorerBarItem()
        {
            Settings = new ItemSettings(Refresh);
        }

        /// <summary>Creates an item with a key.</summary>
        public UltraExplorerBarItem(string key)
            : this()
        {
            Key = key;
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return text; }
            set { text = value; Refresh(); }
        }

        /// <summary>Gets or sets whether the item shows.</summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Group?.LayoutItems(); Group?.Bar?.Relayout(); }
        }

        /// <summary>Gets the settings.</summary>
        public ItemSettings Settings { get; }

        internal UltraExplorerBarGroup Group { get; set; }

        internal Control Control { get; private set; }

        internal void Refresh()
        {
            if (Group == null)
            {
                return;
            }

            ItemStyle style = Settings.Style;
            if (Control != null && !style.Equals(Control.Tag))
            {
                Control.Dispose();
                Control = null;
            }

            if (Control == null)
            {
                Control = style == ItemStyle.Separator ? new Label { BorderStyle = BorderStyle.Fixed3D, Height = 2 }
                    : style == ItemStyle.Label ? new Label { Height = 22, TextAlign = ContentAlignment.MiddleLeft, ForeColor = SystemColors.GrayText }
                    : (Control)new Button { FlatStyle = FlatStyle.Flat, Height = 24, TextAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText };
                Control.Tag = style;
                if (style == ItemStyle.Default)
                {
                    Control.Click += (sender, e) => Group.Bar?.OnItemClick(this);
                }

                Group.ItemsPanel.Controls.Add(Control);
            }

            Control.Name = Key;
            Control.Text = style == ItemStyle.Separator ? string.Empty : text;
            Control.Enabled = Settings.Enabled != DefaultableBoolean.False;
            if (Control is Button button)
            {
                button.FlatAppearance.BorderSize = 0;
                button.Image = Settings.AppearancesSmall.Appearance.GetImage(Group.Bar?.ImageListSmall);
            }

            Visible = visible;
        }
    }

    /// <summary>The keyed items of a group.</summary>
    public class ItemsCollection : KeyedSubObjectsCollectionBase<UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup group;

        internal ItemsCollection(UltraExplorerBarGroup group)
        {
            this.group = group;
        }

        /// <summary>Adds an item after the others.</summary>
        public void Add(UltraExplorerBarItem item)
        {
            InsertItem(item);
            item.Group = group;
            item.Refresh();
        }
    }
}
