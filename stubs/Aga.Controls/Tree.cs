// Stand-in for Aga.Controls' TreeViewAdv (not served here): the tree model types the API connector editor (077)
// implements (ITreeModel, TreePath, Node and the model's event arguments) and a tree view over such a model, built
// on the Windows Forms TreeView: the model's root children are shown, a node's children are asked of the model when
// it is first expanded (leaves, as the model tells, have none), and a node whose model object has an Icon image
// shows it.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event System.EventHandler<TreeModelEventArgs> NodesChanged;
        event System.EventHandler<TreeModelEventArgs> NodesInserted;
        event System.EventHandler<TreeModelEventArgs> NodesRemoved;
        event System.EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>The model objects from a root's child down to a node; the empty path is the root.</summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        public TreePath(params object[] path)
        {
            FullPath = path ?? new object[0];
        }

        public TreePath(TreePath parent, object node) : this(parent.FullPath.Concat(new[] { node }).ToArray())
        {
        }

        public object[] FullPath { get; }
        public object LastNode => FullPath.Length > 0 ? FullPath[FullPath.Length - 1] : null;
        public bool IsEmpty() => FullPath.Length == 0;
    }

    /// <summary>A model object with a text, for models that keep their nodes as objects.</summary>
    public class Node
    {
        public Node()
        {
        }

        public Node(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public override string ToString() => Text;
    }

    public class TreePathEventArgs : System.EventArgs
    {
        public TreePathEventArgs(TreePath path)
        {
            Path = path ?? TreePath.Empty;
        }

        public TreePath Path { get; }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children) : base(parent)
        {
            Children = children;
        }

        public object[] Children { get; }
    }

    /// <summary>A shown node: Tag is its model object.</summary>
    public class TreeNodeAdv : TreeNode
    {
        internal TreeNodeAdv(TreePath path) : base(path.LastNode?.ToString())
        {
            TreePath = path;
            Tag = path.LastNode;
        }

        public TreePath TreePath { get; }
        internal bool Loaded;
    }

    public class TreeNodeAdvMouseEventArgs : System.EventArgs
    {
        public TreeNodeAdvMouseEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }

    public class TreeViewAdv : TreeView
    {
        private ITreeModel model;

        public TreeViewAdv()
        {
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        }

        public event System.EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

        public new TreeNodeAdv SelectedNode
        {
            get => base.SelectedNode as TreeNodeAdv;
            set => base.SelectedNode = value;
        }

        /// <summary>Setting the model shows its root children; a structure change of the model shows them again.</summary>
        public ITreeModel Model
        {
            get => model;
            set
            {
                if (model != null) model.StructureChanged -= ModelStructureChanged;
                model = value;
                if (model != null) model.StructureChanged += ModelStructureChanged;
                Reload();
            }
        }

        private void ModelStructureChanged(object sender, TreePathEventArgs e) => Reload();

        private void Reload()
        {
            BeginUpdate();
            Nodes.Clear();
            if (model != null) AddChildren(Nodes, TreePath.Empty);
            EndUpdate();
        }

        private void AddChildren(TreeNodeCollection nodes, TreePath parent)
        {
            foreach (var child in model.GetChildren(parent))
            {
                var node = new TreeNodeAdv(new TreePath(parent, child));
                if (child.GetType().GetProperty("Icon")?.GetValue(child) is Image icon)
                {
                    var key = ImageList.Images.Count.ToString();
                    ImageList.Images.Add(key, icon);
                    node.ImageKey = node.SelectedImageKey = key;
                }
                if (!model.IsLeaf(node.TreePath)) node.Nodes.Add(new TreeNode());
                nodes.Add(node);
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (e.Node is TreeNodeAdv node && !node.Loaded)
            {
                node.Loaded = true;
                node.Nodes.Clear();
                AddChildren(node.Nodes, node.TreePath);
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            if (e.Node is TreeNodeAdv node) NodeMouseDoubleClick?.Invoke(this, new TreeNodeAdvMouseEventArgs(node));
        }
    }
}
