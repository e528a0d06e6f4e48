using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing an operation's output parameter
    /// </summary>
    internal class OutputParameterTreeNode : TreeNode
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="outputParameter">Output parameter contained in this node</param>
        public OutputParameterTreeNode(Configuration.OutputParameter outputParameter)
         {
            ImageIndex = 11;
            SelectedImageIndex = 11;
            OutputParameter = outputParameter;
            // Call RefreshText again after the parameter's name or display name changes.
            // ParameterKey is not set here.
            RefreshText();
        }

        /// <summary>
        /// Gets or sets the output parameter's model
        /// </summary>
        public OutputParameter OutputParameter { get; set; }

        /// <summary>
        /// Gets or sets the full path/key to this node.
        /// Used when maps underlying object properties to parameters.
        /// </summary>
        public string ParameterKey { get; set; }

        public void RefreshText()
        {

            // Falls back to Name when DisplayName is null or whitespace.
            this.Text = !string.IsNullOrWhiteSpace(OutputParameter.DisplayName) ? OutputParameter.DisplayName : OutputParameter.Name;
        }
    }
}
