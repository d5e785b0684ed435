// Stand-in for the Infragistics UltraTreeNode, its node collection and its override settings.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>Look and behaviour settings of a node or a whole tree.</summary>
    public class UltraTreeOverride
    {
        /// <summary>Gets or sets whether the node reacts to the mouse passing over it.</summary>
        public DefaultableBoolean HotTracking { get; set; }

        /// <summary>Gets or sets the node border (kept, not drawn).</summary>
        public UIElementBorderStyle BorderStyleNode { get; set; }

        /// <summary>Gets or sets the space above a node (kept, not drawn).</summary>
        public int NodeSpacingBefore { get; set; }

        /// <summary>Gets or sets the image size (kept; images show at 16 by 16).</summary>
        public Size ImageSize { get; set; }

        /// <summary>Gets the node appearance; its image shows before the text.</summary>
        public Appearance NodeAppearance { get; } = new Appearance();

        /// <summary>Gets the appearance under the mouse (kept, not drawn).</summary>
        public Appearance HotTrackingNodeAppearance { get; } = new Appearance();
    }

    /// <summary>A node: key, text, children and state, shown by a TreeNode while it is visible.</summary>
    public class UltraTreeNode : KeyedSubObjectBase
    {
        private bool visible = true;
        private bool enabled = true;
        private bool expanded;

        /// <summary>Creates a node without key or text.</summary>
        public UltraTreeNode()
        {
            View.Tag = this;
            Nodes = new TreeNodesCollection(null, this);
            LeftImages.Node = this;
            Override.NodeAppearance.Changed += (sender, e) => Tree?.ShowImage(this);
        }

        /// <summary>Creates a node with a key and text.</summary>
        public UltraTreeNode(string key, string text)
            : this()
        {
            Key = key;
            Text = text;
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return View.Text; }
            set { View.Text = value ?? string.Empty; }
        }

        /// <summary>Gets the child nodes.</summary>
        public TreeNodesCollection Nodes { get; }

        /// <summary>Gets the parent node, or null for a root node.</summary>
        public UltraTreeNode Parent => Owner?.OwnerNode;

        /// <summary>Gets or sets whether the node counts as usable; a disabled node shows grey.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; View.ForeColor = value ? Color.Empty : SystemColors.GrayText; }
        }

        /// <summary>Gets or sets whether the node and its children show.</summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Owner?.UpdateShown(this); }
        }

        /// <summary>Gets or sets whether the children show open.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; ApplyExpanded(); }
        }

        /// <summary>Gets the images before the text (the node appearance's image shows instead, if set).</summary>
        public NodeImagesCollection LeftImages { get; } = new NodeImagesCollection();

        /// <summary>Gets this node's settings.</summary>
        public UltraTreeOverride Override { get; } = new UltraTreeOverride();

        internal TreeNode View { get; } = new TreeNode();

        internal TreeNodesCollection Owner { get; set; }

        internal bool Shown { get; set; }

        internal UltraTree Tree => Owner?.Tree;

        /// <summary>Clears the selection of this node, which raises AfterSelect with no nodes, so picking it again raises AfterSelect.</summary>
        public void ResetSelected()
        {
            Tree?.Unselect(this);
        }

        internal void SetExpanded(bool value)
        {
            expanded = value;
        }

        internal void ExpandAllNodes()
        {
            Expanded = true;
            foreach (UltraTreeNode child in Nodes)
            {
                child.ExpandAllNodes();
            }
        }

        internal void Attach()
        {
            Tree?.ShowImage(this);
            ApplyExpanded();
            foreach (UltraTreeNode child in Nodes)
            {
                child.Attach();
            }
        }

        private void ApplyExpanded()
        {
            if (View.TreeView != null && View.IsExpanded != expanded)
            {
                if (expanded)
                {
                    View.Expand();
                }
                else
                {
                    View.Collapse();
                }
            }
        }
    }

    /// <summary>The images of a node: images, icons, or indexes into the tree's image list.</summary>
    public class NodeImagesCollection : List<object>
    {
        internal UltraTreeNode Node { get; set; }

        /// <summary>Adds an image and shows the first one.</summary>
        public new void Add(object image)
        {
            base.Add(image);
            Node.Tree?.ShowImage(Node);
        }
    }

    /// <summary>The keyed children of a node, or the root nodes of a tree.</summary>
    public class TreeNodesCollection : KeyedSubObjectsCollectionBase<UltraTreeNode>
    {
        private readonly UltraTree tree;

        internal TreeNodesCollection(UltraTree tree, UltraTreeNode ownerNode)
        {
            this.tree = tree;
            OwnerNode = ownerNode;
        }

        internal UltraTreeNode OwnerNode { get; }

        internal UltraTree Tree => tree ?? OwnerNode.Tree;

        private TreeNodeCollection ViewNodes => OwnerNode?.View.Nodes ?? tree.ViewNodes;

        /// <summary>Adds a new node with a key and text after the others.</summary>
        public UltraTreeNode Add(string key, string text)
        {
            var node = new UltraTreeNode(key, text);
            Add(node);
            return node;
        }

        /// <summary>Adds a node, with its children, after the others.</summary>
        public void Add(UltraTreeNode node)
        {
            if (node?.Owner != null)
            {
                throw new ArgumentException("The node already belongs to a collection.", nameof(node));
            }

            InsertItem(node);
            node.Owner = this;
            UpdateShown(node);
            node.Attach();
        }

        /// <summary>Removes every node.</summary>
        public void Clear()
        {
            ViewNodes.Clear();
            foreach (UltraTreeNode node in List)
            {
                node.Shown = false;
                node.Owner = null;
            }

            List.Clear();
        }

        internal void UpdateShown(UltraTreeNode node)
        {
            if (node.Visible && !node.Shown)
            {
                // The node goes after the siblings before it that are shown.
                int index = 0;
                for (int i = 0; List[i] != node; i++)
                {
                    index += List[i].Shown ? 1 : 0;
                }

                ViewNodes.Insert(index, node.View);
                node.Shown = true;
                node.Attach();
            }
            else if (!node.Visible && node.Shown)
            {
                node.View.Remove();
                node.Shown = false;
            }
        }
    }
}
