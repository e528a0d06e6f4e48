/*
 * Builds tree view nodes for an operation's parameters. Each parameter node picks its icon by
 * whether the parameter has a non-blank Reference and shows DisplayName or Name. A root node
 * labelled "Parameters" holds the operation.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
	class ParameterTreeNode : TreeNode
	{
		public ParameterTreeNode(Parameter parameter)
		{
			if (!string.IsNullOrWhiteSpace(parameter.Reference))
			{
				this.ImageIndex = 8;
				this.SelectedImageIndex = 8;
			}
			else
			{
				this.ImageIndex = 6;
				this.SelectedImageIndex = 6;
			}
			this.Parameter = parameter;
			// Falls back to Name only when DisplayName is null, so an empty DisplayName gives the
			// node empty text.
			this.Text = this.Parameter.DisplayName ?? this.Parameter.Name;
		}

		public Parameter Parameter { get; set; }
		public string ParameterKey { get; set; }
	}

	class ParameterTreeNodeRoot : TreeNode
	{
		public Operation Operation { get; set; }

		public ParameterTreeNodeRoot(Operation operation)
		{
			this.Text = "Parameters";
			this.ImageIndex = 5;
			this.SelectedImageIndex = 5;
			this.Operation = operation;
		}
	}

}
