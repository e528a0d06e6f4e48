using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing the Connector model
    /// </summary>
    internal class ConnectorTreeNode : TreeNode, ITreeHttpHeaders
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="project">Current project</param>
        public ConnectorTreeNode(ConnectorProject project)
        {
            this.ConnectorProject = project;
            this.ImageIndex = 0;
            this.SelectedImageIndex = 0;
            // Falls back to "Operations" only when the connector name is null. An empty name is
            // shown as it is.
            this.Text = project.ConnectorName ?? "Operations";
        }

        /// <summary>
        /// Gets or sets the connector's model
        /// </summary>
        public ConnectorProject ConnectorProject { get; set; }

        /// <summary>
        /// The project itself is the IHttpHeaders source for this node.
        /// </summary>
        public IHttpHeaders HttpHeaders => ConnectorProject;
    }
}
