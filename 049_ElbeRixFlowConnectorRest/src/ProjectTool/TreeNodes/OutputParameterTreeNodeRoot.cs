using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Root linke node for outputs
    /// </summary>
    internal class OutputParameterTreeNodeRoot : TreeNode
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="operationOutput">Operation output parameter contained in this node</param>
        public OutputParameterTreeNodeRoot(OperationOutput operationOutput)
        {
            ImageIndex = 10;
            SelectedImageIndex = 10;
            // Children are added by the caller. OperationTreeNode adds one node per output
            // parameter.
            OperationOutput = operationOutput;
            Text = "Outputs";
        }

        /// <summary>
        /// Gets or sets the operation output parameter's model
        /// </summary>
        public OperationOutput OperationOutput { get; set; }
    }
}
