using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;
    using ElbeRix.Flow.Connector.TaskAuthorization;

    /// <summary>
    /// Treenode representing an authorization scheme
    /// </summary>
    internal class OperationSecurityTreeNode : TreeNode
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="operationSecurity">Operation security contained in this node</param>
        public OperationSecurityTreeNode(IAuthorizationDefinition operationSecurity)
        {
            this.ImageIndex = 3;
            this.SelectedImageIndex = 3;
            OperationSecurity = operationSecurity;
            // Text is set only here. Assigning OperationSecurity later leaves the shown name
            // unchanged.
            Text = operationSecurity.Name;
        }

        /// <summary>
        /// Gets or sets the authorization definition
        /// </summary>
        public IAuthorizationDefinition OperationSecurity { get; set; }
    }
}
