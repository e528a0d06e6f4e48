using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Root linke node holding all enums
    /// </summary>
    internal class EnumModelTreeNodeRoot : TreeNode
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
        public EnumModelTreeNodeRoot(ConnectorProject proj)
        {
            // Project is fixed at construction. This node creates no children itself; callers add
            // the enumeration nodes.
            Project = proj;
            Text = "Enumerations";
            ImageIndex = 0;
            SelectedImageIndex = 0;
        }
    }
}
