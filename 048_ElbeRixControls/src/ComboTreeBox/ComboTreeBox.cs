/*
 * Draws a box showing one selected node of a tree of ComboTreeNode objects. A click builds a
 * TreeView copy of that tree in a drop-down so the user can pick another node. The box owns the
 * top-level ComboTreeNodeCollection, each node owns the collection of its children, and each
 * collection sets Parent on the nodes it takes, so a node can walk up to build its Path. Only the
 * box holds the selection, and every change of it goes through SetSelectedNode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    /// <summary>
    /// A combo box whose drop-down is a tree: it shows the selected node (its path when ShowPath
    /// is set, NullValue when none is selected) and a click opens the tree to pick another node.
    /// </summary>
    public class ComboTreeBox : Control
    {
        private ComboTreeNode selectedNode;
        private bool allWhite;

        public ComboTreeBox()
        {
            // Passing the box here lets Clear on the top-level collection reset the selection; the
            // children collections of nodes get a null box instead.
            Nodes = new ComboTreeNodeCollection(this, null);
            // UserPaint and AllPaintingInWmPaint leave all drawing to OnPaint. ResizeRedraw
            // repaints on resize because the text width and the button position depend on Width.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            Height = 21;
        }

        public event EventHandler SelectedNodeChanged;

        public ComboTreeNodeCollection Nodes { get; }

        public ImageList Images { get; set; }

        public bool ShowPath { get; set; }

        public string PathSeparator { get; set; } = @"\";

        public string NullValue { get; set; } = string.Empty;

        public bool AllWhite
        {
            get => allWhite;
            set { allWhite = value; Invalidate(); }
        }

        public ComboTreeNode SelectedNode
        {
            get => selectedNode;
            set => SetSelectedNode(value, true);
        }

        internal void SetSelectedNode(ComboTreeNode node, bool fireEvents)
        {
            // Setting the same node again returns here, so it neither repaints nor raises
            // SelectedNodeChanged; with fireEvents false the selection changes without the event.
            if (node == selectedNode)
                return;
            selectedNode = node;
            Invalidate();
            if (fireEvents)
                SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The text shown for a node: its path from the top when ShowPath is set.</summary>
        public string GetDisplayText(ComboTreeNode node)
        {
            if (node == null)
                return NullValue;
            // Path yields nodes from the root down, so with ShowPath and the default separator a
            // node Child under Root shows as Root\Child, and without ShowPath as Child.
            return ShowPath ? string.Join(PathSeparator, node.Path.Select(n => n.Text)) : node.Text;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // Enabled with AllWhite paints white, disabled paints SystemColors.Control whatever
            // AllWhite is, and enabled without AllWhite paints SystemColors.Window.
            g.Clear(allWhite || !Enabled ? (Enabled ? Color.White : SystemColors.Control) : SystemColors.Window);
            ControlPaint.DrawBorder(g, ClientRectangle, allWhite ? Color.White : SystemColors.ControlDark, ButtonBorderStyle.Solid);
            int x = 3;
            // An image is drawn only when ImageIndex lies inside the list, so the default -1 or an
            // index past the end draws none instead of throwing.
            var image = selectedNode != null && Images != null && selectedNode.ImageIndex >= 0 && selectedNode.ImageIndex < Images.Images.Count
                ? Images.Images[selectedNode.ImageIndex] : null;
            if (image != null)
            {
                g.DrawImage(image, x, (Height - image.Height) / 2);
                x += image.Width + 3;
            }
            // The right 16 pixels are kept for the drop-down button: with Width 120 and a 16-pixel
            // image, x is 3 + 16 + 3 = 22 and the text gets 120 - 22 - 16 = 82 pixels, cut with an
            // ellipsis.
            var textBounds = new Rectangle(x, 0, Width - x - 16, Height);
            TextRenderer.DrawText(g, GetDisplayText(selectedNode), Font, textBounds, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            ComboBoxRenderer.DrawDropDownButton(g, new Rectangle(Width - 16, 1, 15, Height - 2), System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ShowDropDown();
        }

        /// <summary>Opens the tree under the box; a click on a node selects it and closes the tree.</summary>
        public void ShowDropDown()
        {
            // A fresh tree is built on each opening, so it reflects Nodes as they are now; it is
            // at least 150 pixels wide, so a 100-pixel box opens a 150 by 200 tree.
            var tree = new TreeView { ImageList = Images, BorderStyle = BorderStyle.None, Font = Font, Size = new Size(Math.Max(Width, 150), 200) };
            // Maps each TreeView node back to the ComboTreeNode it copies; the click handler needs
            // it to select the right node.
            var treeNodes = new Dictionary<TreeNode, ComboTreeNode>();
            AddTreeNodes(tree.Nodes, Nodes, treeNodes);
            var dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(new ToolStripControlHost(tree) { Padding = Padding.Empty, AutoSize = false, Size = tree.Size });
            tree.NodeMouseClick += (s, e) =>
            {
                SetSelectedNode(treeNodes[e.Node], true);
                dropDown.Close();
            };
            dropDown.Show(this, new Point(0, Height));
        }

        /// <summary>
        /// Copies depth first, each node's children right after it, and marks the box's selected
        /// node in the TreeView so the drop-down opens with it highlighted.
        /// </summary>
        private void AddTreeNodes(TreeNodeCollection target, ComboTreeNodeCollection nodes, Dictionary<TreeNode, ComboTreeNode> map)
        {
            foreach (var node in nodes)
            {
                var treeNode = target.Add(node.Text);
                treeNode.ImageIndex = node.ImageIndex;
                treeNode.SelectedImageIndex = node.ImageIndex;
                map[treeNode] = node;
                AddTreeNodes(treeNode.Nodes, node.Nodes, map);
                if (node == selectedNode)
                    treeNode.TreeView.SelectedNode = treeNode;
            }
        }
    }

    /// <summary>A node of a ComboTreeBox.</summary>
    public class ComboTreeNode
    {
        public ComboTreeNode(string text)
        {
            Text = text;
            Nodes = new ComboTreeNodeCollection(null, this);
        }

        public string Text { get; set; }

        public object Tag { get; set; }

        public int ImageIndex { get; set; } = -1;

        public int ExpandedImageIndex { get; set; } = -1;

        public ComboTreeNode Parent { get; internal set; }

        public ComboTreeNodeCollection Nodes { get; }

        /// <summary>The nodes from the top down to this one.</summary>
        public IEnumerable<ComboTreeNode> Path => (Parent?.Path ?? Enumerable.Empty<ComboTreeNode>()).Concat(new[] { this });

        public override string ToString() => Text;
    }

    /// <summary>
    /// The nodes under a ComboTreeBox or a node. fireEvents tells whether a change of the box's
    /// selection that the change causes raises SelectedNodeChanged (adding never changes it).
    /// </summary>
    public class ComboTreeNodeCollection : IEnumerable<ComboTreeNode>
    {
        private readonly List<ComboTreeNode> nodes = new List<ComboTreeNode>();
        private readonly ComboTreeBox box;
        private readonly ComboTreeNode parent;

        internal ComboTreeNodeCollection(ComboTreeBox box, ComboTreeNode parent)
        {
            this.box = box;
            this.parent = parent;
        }

        public int Count => nodes.Count;

        public ComboTreeNode this[int index] => nodes[index];

        public void Add(ComboTreeNode node, bool fireEvents) => Insert(nodes.Count, node, fireEvents);

        public void Insert(int index, ComboTreeNode node, bool fireEvents)
        {
            // Parent is set before inserting; nothing else changes, so no event is raised whatever
            // fireEvents says.
            node.Parent = parent;
            nodes.Insert(index, node);
        }

        /// <summary>Clearing the box's own nodes also clears its selection.</summary>
        public void Clear(bool fireEvents)
        {
            nodes.Clear();
            // The children collection of a node has no box, so only clearing the top-level
            // collection touches the selection.
            box?.SetSelectedNode(null, fireEvents);
        }

        public IEnumerator<ComboTreeNode> GetEnumerator() => nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
