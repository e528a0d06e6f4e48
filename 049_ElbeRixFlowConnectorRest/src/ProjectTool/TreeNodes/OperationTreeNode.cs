/*
 * Shows one operation as a tree node and exposes the operation as the HTTP headers source through
 * ITreeHttpHeaders. With fullTree set, the constructor adds an input group built from every
 * parameter in operation.Input.AllParameters, followed by an output group built from the output
 * parameters. These children are built once here and are not refreshed when the operation changes
 * later.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing a Connector operation
    /// </summary>
    internal class OperationTreeNode : TreeNode, ITreeHttpHeaders
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="operation">Operation represented by this node</param>
        public OperationTreeNode(Operation operation, bool fullTree = true)
        {
            this.Operation = operation;
            ImageIndex = 1;
            SelectedImageIndex = 1;
            // For example, a blank display name with Id "getItems" gives the text "getItems".
            this.Text = !string.IsNullOrWhiteSpace(operation.DisplayName) ? operation.DisplayName : operation.Id;

            // With fullTree false, the node has no children and shows only the operation itself.
            if (fullTree)
            {
                var inputParams = new ParameterTreeNodeRoot(operation);

                foreach (Parameter param in operation.Input.AllParameters)
                {
                    inputParams.Nodes.Add(new ParameterTreeNode(param));
                }

                Nodes.Add(inputParams);

                var outputParams = new OutputParameterTreeNodeRoot(operation.Output);

                foreach (var param in operation.Output.OutputParameters)
                {
                    outputParams.Nodes.Add(new OutputParameterTreeNode(param));
                }

                Nodes.Add(outputParams);
            }
        }

        /// <summary>
        /// Gets or sets the operation's model
        /// </summary>
        public Configuration.Operation Operation { get; set; }

        /// <summary>
        /// The operation itself supplies the headers for this node.
        /// </summary>
        public IHttpHeaders HttpHeaders => Operation;
    }
}
