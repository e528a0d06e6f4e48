using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Root linke node holding all global outputs
    /// </summary>
    internal class GlobalOutputTreeNodeRoot : TreeNode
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
        public GlobalOutputTreeNodeRoot(ConnectorProject proj)
        {
            this.ImageIndex = 0;
            this.SelectedImageIndex = 0;
            // Project is fixed at construction. Global output nodes are added by callers, since
            // this node builds none.
            Project = proj;
            Text = "Global outputs";
        }

    }
}
