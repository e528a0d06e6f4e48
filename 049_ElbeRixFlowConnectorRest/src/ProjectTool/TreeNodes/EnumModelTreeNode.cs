using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing an enum model
    /// </summary>
    internal class EnumModelTreeNode : TreeNode
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="model">Enum model represented by this node</param>
        public EnumModelTreeNode(EnumModel model)
        {
            this.Model = model;
            this.Text = model.Name;
            // Index 9 in the tree's image list marks enumerations. Matching indexes keep the icon
            // unchanged on selection.
            this.ImageIndex = 9;
            this.SelectedImageIndex = 9;
        }

        /// <summary>
        /// Gets or sets the enum model
        /// </summary>
        public EnumModel Model { get; set; }
    }
}
