using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Root linke node holding all Global parameters
    /// </summary>
    internal class GlobalParameterTreeNodeRoot : TreeNode
    {
        /// <summary>
        /// Project
        /// </summary>
        public ConnectorProject Project
        {
            get; 
        }

        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="proj">Current project</param>
        public GlobalParameterTreeNodeRoot(ConnectorProject proj)
        {
            // Project is fixed at construction. Global parameter nodes are added by callers, since
            // this node builds none.
            Project = proj;
            Text = "Global parameters";
            ImageIndex = 0;
            SelectedImageIndex = 0;
        }

    }
}
