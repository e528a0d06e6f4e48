using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Root linke node holding all authorization schemes
    /// </summary>
    internal class OperationSecurityTreeNodeRoot : TreeNode
    {
        /// <summary>
        /// Project
        /// </summary>
        public ConnectorProject ConnectorProject
        {
            get; 
        }

        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="project">Current project</param>
        public OperationSecurityTreeNodeRoot(ConnectorProject project)
        {
            // The project is fixed at construction. Authorization scheme nodes are added by
            // callers, not by this node.
            ConnectorProject = project;
            Text = "Authorization schemes";
            ImageIndex = 0;
            SelectedImageIndex = 0;
        }
    }
}
