using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ElbeRix.Controls.GridControls.TreeGridControl
{
    #region TreeGridColumn
    /// <summary>
    /// A text column whose template is a TreeGridCell, so its cells are tree cells.
    /// </summary>
    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        internal Image _defaultNodeImage = null;

        public TreeGridColumn() : base()
        {
            this.CellTemplate = new TreeGridCell();
        }

        public override object Clone()
        {
            // The base clone copies only the standard column settings, so the default node image
            // has to be carried over by hand.
            TreeGridColumn dst = (TreeGridColumn)base.Clone();
            dst._defaultNodeImage = _defaultNodeImage;
            return dst;
        }

        /// <summary>
        /// Value of this property have to set always before set Node.
        /// Because a not modified cell can't reflect this value automaticaly,
        /// so a display image is changed after changing cell value.
        /// </summary>
        public Image DefaultNodeImage
        {
            get { return _defaultNodeImage; }
            set { _defaultNodeImage = value; }
        }
    }
    #endregion

    #region TreeGridNodeEventArgs
    // base class
    public class TreeGridNodeEventBase
    {
        private readonly TreeGridNode _node;

        // Node isn't allowed to be set as null. . then this class don't check it.
        public TreeGridNodeEventBase(TreeGridNode node)
        {
            // Nothing is checked here, so Node is whatever the caller passes, including null.
            _node = node;
        }

        // for compatible
        public TreeGridNode Node
        {
            get { return _node; }
        }
    }

    //------------------------------------------------
    // CollapsingEventHandler
    //------------------------------------------------
    public class CollapsingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// This derives from CancelEventArgs so handlers can set Cancel to stop the collapse. For
        /// that reason it keeps its own node field instead of using TreeGridNodeEventBase.
        /// </summary>
        private readonly TreeGridNode _node;

        // hide default constractor
        private CollapsingEventArgs() { }

        public CollapsingEventArgs(TreeGridNode node)
        {
            _node = node;
        }

        public TreeGridNode Node
        {
            get { return _node; }
        }
    }

    //------------------------------------------------
    // CollapsedEventHadler
    //------------------------------------------------
    public class CollapsedEventArgs : TreeGridNodeEventBase
    {
        /// <summary>
        /// Raised after the collapse, so it has no Cancel.
        /// </summary>
        public CollapsedEventArgs(TreeGridNode node) : base(node)
        {
        }
    }

    //------------------------------------------------
    // ExpandingEventHandler
    //------------------------------------------------
    public class ExpandingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// This derives from CancelEventArgs so handlers can set Cancel to stop the expand. For
        /// that reason it keeps its own node field.
        /// </summary>
        private readonly TreeGridNode _node;

        // hide default constractor
        private ExpandingEventArgs() { }

        public ExpandingEventArgs(TreeGridNode node)
        {
            _node = node;
        }

        public TreeGridNode Node
        {
            get { return _node; }
        }
    }

    //------------------------------------------------
    // ExpandedEventHadler
    //------------------------------------------------
    public class ExpandedEventArgs : TreeGridNodeEventBase
    {
        /// 展開されたノードのインスタンスで初期化
        public ExpandedEventArgs(TreeGridNode node) : base(node)
        {
        }
    }
    #endregion
}
