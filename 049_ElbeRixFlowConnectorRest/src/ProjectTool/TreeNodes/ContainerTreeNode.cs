using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing the Operation container model
    /// </summary>
    internal class ContainerTreeNode : TreeNode, ITreeHttpHeaders
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="container">Operation container represented by this node</param>
        public ContainerTreeNode(OperationContainer container)
        {
            this.Container = container;
            this.ImageIndex = 0;
            this.SelectedImageIndex = 0;
            // The text is taken from the container name once, at construction.
            this.Text = container.Name;
        }

        /// <summary>
        /// Gets or sets the operation container
        /// </summary>
        public OperationContainer Container { get; set; }

        /// <summary>
        /// The container itself, not the project, is the IHttpHeaders source for this node.
        /// </summary>
        public IHttpHeaders HttpHeaders => Container;
    }
}
