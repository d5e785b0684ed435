// Stand-in for the Infragistics UltraExplorerBar control and UltraExplorerBarContainerControl.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>How the bar lays its groups out.</summary>
    public enum UltraExplorerBarStyle
    {
        /// <summary>Each group opens and closes on its own; the bar scrolls.</summary>
        ExplorerBar,
        /// <summary>Only the selected group is open and fills the bar.</summary>
        Listbar,
        /// <summary>Like <see cref="Listbar"/>.</summary>
        OutlookNavigationPane,
        /// <summary>Like <see cref="Listbar"/>.</summary>
        Toolbox,
        /// <summary>Like <see cref="Listbar"/>.</summary>
        VisualStudio2005Toolbox
    }

    /// <summary>Handles <see cref="UltraExplorerBar.ItemClick"/>.</summary>
    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);

    /// <summary>Handles <see cref="UltraExplorerBar.GroupExpanding"/>.</summary>
    public delegate void GroupExpandingEventHandler(object sender, CancelableGroupEventArgs e);

    /// <summary>Data of an item event.</summary>
    public class ItemEventArgs : EventArgs
    {
        internal ItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        /// <summary>Gets the item.</summary>
        public UltraExplorerBarItem Item { get; }
    }

    /// <summary>Data of a group event that a handler may cancel.</summary>
    public class CancelableGroupEventArgs : CancelEventArgs
    {
        internal CancelableGroupEventArgs(UltraExplorerBarGroup group)
        {
            Group = group;
        }

        /// <summary>Gets the group.</summary>
        public UltraExplorerBarGroup Group { get; }
    }

    /// <summary>A panel that a group shows instead of items.</summary>
    public class UltraExplorerBarContainerControl : Panel
    {
    }

    /// <summary>
    /// A stack of groups, each a header button over its content: its items or its container.
    /// A click on an item raises <see cref="ItemClick"/>; on a closed group's header,
    /// <see cref="GroupExpanding"/>, and the group opens unless a handler cancels.
    /// </summary>
    public class UltraExplorerBar : Panel
    {
        private UltraExplorerBarStyle style;
        private UltraExplorerBarGroup selectedGroup;
        private ImageList imageListSmall;
        private bool layingOut;

        /// <summary>Creates an empty bar.</summary>
        public UltraExplorerBar()
        {
            Groups = new GroupsCollection(this);
            AutoScroll = true;
        }

        /// <summary>Raised when an item is clicked.</summary>
        public event ItemClickEventHandler ItemClick;

        /// <summary>Raised before a group opens by a click on its header; may be cancelled.</summary>
        public event GroupExpandingEventHandler GroupExpanding;

        /// <summary>Gets the groups.</summary>
        public GroupsCollection Groups { get; }

        /// <summary>Gets or sets the layout style.</summary>
        public UltraExplorerBarStyle Style
        {
            get { return style; }
            set { style = value; AutoScroll = !SingleGroup; Relayout(); }
        }

        /// <summary>Gets or sets the selected group, the open one in the single-group styles.</summary>
        public UltraExplorerBarGroup SelectedGroup
        {
            get { return selectedGroup; }
            set { selectedGroup = value; Relayout(); }
        }

        /// <summary>Gets or sets the list that image indexes of groups and items refer to.</summary>
        public ImageList ImageListSmall
        {
            get
            {
                return imageListSmall;
            }

            set
            {
                imageListSmall = value;
                foreach (UltraExplorerBarGroup group in Groups)
                {
                    group.Refresh();
                    group.Items.ToList().ForEach(item => item.Refresh());
                }
            }
        }

        private bool SingleGroup => style != UltraExplorerBarStyle.ExplorerBar;

        /// <summary>Lays the groups out again.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Relayout();
        }

        internal void Adopt(Control container)
        {
            if (container != null && container.Parent != this)
            {
                Controls.Add(container);
            }
        }

        internal void OnHeaderClick(UltraExplorerBarGroup group)
        {
            if (SingleGroup ? selectedGroup != group : !group.Expanded)
            {
                var e = new CancelableGroupEventArgs(group);
                GroupExpanding?.Invoke(this, e);
                if (e.Cancel)
                {
                    return;
                }
            }

            if (!SingleGroup)
            {
                group.Expanded = !group.Expanded;
            }

            SelectedGroup = group;
        }

        internal void OnItemClick(UltraExplorerBarItem item)
        {
            ItemClick?.Invoke(this, new ItemEventArgs(item));
        }

        internal void Relayout()
        {
            if (layingOut)
            {
                return;
            }

            layingOut = true;
            SuspendLayout();
            int headerHeight = Font.Height + 10;
            int y = AutoScrollPosition.Y;
            int fill = Math.Max(0, ClientSize.Height - (Groups.Count(group => group.Visible) * headerHeight));
            int total = Groups.Sum(group => !group.Visible ? 0 : headerHeight + (!group.Expanded || SingleGroup ? 0 : group.Content == group.ItemsPanel ? group.ItemsHeight : group.Content.Height));
            int width = Width - (total > Height && !SingleGroup ? SystemInformation.VerticalScrollBarWidth : 0);
            foreach (UltraExplorerBarGroup group in Groups)
            {
                Control content = group.Content;
                bool open = group.Visible && (SingleGroup ? group == selectedGroup : group.Expanded);
                group.Header.Visible = group.Visible;
                Control other = content == group.ItemsPanel ? group.Container : group.ItemsPanel;
                if (other != null)
                {
                    other.Visible = false;
                }

                if (group.Visible)
                {
                    group.Header.SetBounds(0, y, width, headerHeight);
                    y += headerHeight;
                }

                if (open)
                {
                    int height = SingleGroup ? fill : content == group.ItemsPanel ? group.ItemsHeight : content.Height;
                    content.SetBounds(0, y, width, height);
                    y += height;
                }

                content.Visible = open;
            }

            ResumeLayout(false);
            layingOut = false;
        }
    }

    /// <summary>The keyed groups of an explorer bar.</summary>
    public class GroupsCollection : KeyedSubObjectsCollectionBase<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar bar;

        internal GroupsCollection(UltraExplorerBar bar)
        {
            this.bar = bar;
        }

        /// <summary>Adds a new group with a key after the others.</summary>
        public UltraExplorerBarGroup Add(string key)
        {
            var group = new UltraExplorerBarGroup(key);
            InsertItem(group);
            group.Bar = bar;
            bar.Controls.Add(group.Header);
            bar.Controls.Add(group.ItemsPanel);
            group.Refresh();
            return group;
        }

        /// <summary>Puts the groups in the order a comparer gives.</summary>
        public void Sort(IComparer comparer)
        {
            List.Sort((a, b) => comparer.Compare(a, b));
            bar.Relayout();
        }
    }
}
