// Stand-in for the Infragistics UltraTree control, its selection event and its UI elements.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>Handles <see cref="UltraTree.AfterSelect"/>.</summary>
    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);

    /// <summary>Data of <see cref="UltraTree.AfterSelect"/>.</summary>
    public class SelectEventArgs : EventArgs
    {
        internal SelectEventArgs(SelectedNodesCollection newSelections)
        {
            NewSelections = newSelections;
        }

        /// <summary>Gets the nodes selected now.</summary>
        public SelectedNodesCollection NewSelections { get; }
    }

    /// <summary>The list of selected nodes.</summary>
    public class SelectedNodesCollection : List<UltraTreeNode>
    {
        /// <summary>Creates the list.</summary>
        public SelectedNodesCollection(params UltraTreeNode[] nodes)
            : base(nodes)
        {
        }

        /// <summary>Gets the node at a position, as an object.</summary>
        public object GetItem(int index) => this[index];
    }

    /// <summary>The expand/collapse glyph of a node.</summary>
    public class ExpansionIndicatorUIElement : UIElement
    {
        internal ExpansionIndicatorUIElement(UIElement parent, Rectangle rect)
            : base(parent, null, rect)
        {
        }
    }

    /// <summary>The element of a whole tree; it finds nodes and their glyphs by position.</summary>
    internal sealed class UltraTreeUIElement : UIElement
    {
        private readonly UltraTree tree;

        internal UltraTreeUIElement(UltraTree tree)
            : base(null, tree, tree.ClientRectangle)
        {
            this.tree = tree;
        }

        // Gives the element of the node under a point (on its expand/collapse glyph, the glyph's,
        // whose parent is the node's), this element off the nodes, or null outside.
        public override UIElement ElementFromPoint(Point point)
        {
            TreeViewHitTestInfo hit = Rect.Contains(point) ? tree.HitTest(point) : null;
            if (!(hit?.Node?.Tag is UltraTreeNode node))
            {
                return hit == null ? null : this;
            }

            var row = new Rectangle(0, hit.Node.Bounds.Top, Rect.Width, hit.Node.Bounds.Height);
            var nodeElement = new UIElement(this, node, row);
            return hit.Location == TreeViewHitTestLocations.PlusMinus ? new ExpansionIndicatorUIElement(nodeElement, row) : nodeElement;
        }
    }

    /// <summary>
    /// A tree over TreeView that keeps its own nodes and shows only the visible ones. A node
    /// picked with the mouse or the keys raises <see cref="AfterSelect"/>, and so does clearing
    /// a node's selection, with no nodes.
    /// </summary>
    public class UltraTree : TreeView
    {
        private const string BlankKey = "(blank)";
        private readonly ImageList nodeImages = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        private readonly Dictionary<Image, string> imageKeys = new Dictionary<Image, string>();
        private UltraTreeNode activeNode;
        private TreeViewAction selectAction;
        private UIElementBorderStyle borderStyle;
        private bool resetting;

        /// <summary>Creates an empty tree.</summary>
        public UltraTree()
        {
            Nodes = new TreeNodesCollection(this, null);
            HideSelection = false;
        }

        /// <summary>Raised after a node is picked with the mouse or the keys, or its selection is cleared.</summary>
        public new event AfterNodeSelectEventHandler AfterSelect;

        /// <summary>Gets the root nodes.</summary>
        public new TreeNodesCollection Nodes { get; }

        /// <summary>Gets the tree-wide settings (kept, not drawn).</summary>
        public UltraTreeOverride Override { get; } = new UltraTreeOverride();

        /// <summary>Gets or sets the border; None removes it.</summary>
        public new UIElementBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D; }
        }

        /// <summary>Gets or sets the list that image indexes of nodes refer to.</summary>
        public new ImageList ImageList { get; set; }

        /// <summary>Gets the node last picked while it is in the tree; resetting the selection keeps it.</summary>
        public UltraTreeNode ActiveNode => activeNode?.Tree == this ? activeNode : null;

        /// <summary>Gets the element of the whole tree; its ElementFromPoint gives the node element, or the glyph element inside it, under a point.</summary>
        public UIElement UIElement => new UltraTreeUIElement(this);

        internal TreeNodeCollection ViewNodes => base.Nodes;

        /// <summary>Gives the shown node at a point, or null.</summary>
        public UltraTreeNode GetNodeFromPoint(Point point) => GetNodeAt(point)?.Tag as UltraTreeNode;

        /// <summary>Expands every node, shown or hidden.</summary>
        public new void ExpandAll()
        {
            foreach (UltraTreeNode node in Nodes)
            {
                node.ExpandAllNodes();
            }
        }

        internal void Unselect(UltraTreeNode node)
        {
            if (SelectedNode != null && (node == null || SelectedNode == node.View))
            {
                resetting = true;
                SelectedNode = null;
                resetting = false;
                if (node != null)
                {
                    // Clearing a node's selection changes the selection, which leaves none.
                    AfterSelect?.Invoke(this, new SelectEventArgs(new SelectedNodesCollection()));
                }
            }
        }

        internal void ShowImage(UltraTreeNode node)
        {
            Image image = Appearance.Resolve(node.Override.NodeAppearance.Image ?? (node.LeftImages.Count > 0 ? node.LeftImages[0] : null), ImageList);
            string key = BlankKey;
            if (image != null && !imageKeys.TryGetValue(image, out key))
            {
                if (nodeImages.Images.Count == 0)
                {
                    // Nodes without an image show this blank one, not the list's first image.
                    nodeImages.Images.Add(BlankKey, new Bitmap(16, 16));
                }

                key = "image" + imageKeys.Count;
                imageKeys.Add(image, key);
                nodeImages.Images.Add(key, image);
                base.ImageList = nodeImages;
            }

            node.View.ImageKey = node.View.SelectedImageKey = key;
        }

        /// <summary>Notes how the coming selection is made.</summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            selectAction = e.Action;
            base.OnBeforeSelect(e);
        }

        /// <summary>Raises <see cref="AfterSelect"/> for a node picked with the mouse or the keys.</summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Mono passes the action only to BeforeSelect, so it is taken from there.
            TreeViewAction action = e.Action == TreeViewAction.Unknown ? selectAction : e.Action;
            selectAction = TreeViewAction.Unknown;
            base.OnAfterSelect(e);
            if (!resetting && e.Node?.Tag is UltraTreeNode node && (action == TreeViewAction.ByMouse || action == TreeViewAction.ByKeyboard))
            {
                activeNode = node;
                AfterSelect?.Invoke(this, new SelectEventArgs(new SelectedNodesCollection(node)));
            }
        }

        /// <summary>Drops a selection that gaining focus made by itself, so no node looks picked.</summary>
        protected override void OnGotFocus(EventArgs e)
        {
            bool hadSelection = SelectedNode != null;
            base.OnGotFocus(e);
            if (!hadSelection)
            {
                Unselect(null);
            }
        }

        /// <summary>Keeps the node's expanded state.</summary>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            (e.Node?.Tag as UltraTreeNode)?.SetExpanded(true);
            base.OnAfterExpand(e);
        }

        /// <summary>Keeps the node's expanded state.</summary>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            (e.Node?.Tag as UltraTreeNode)?.SetExpanded(false);
            base.OnAfterCollapse(e);
        }
    }
}
