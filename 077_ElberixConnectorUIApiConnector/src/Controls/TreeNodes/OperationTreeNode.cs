/*
 * A leaf node for one operation, labelled with its display name or, failing that, its name, and
 * using image 2. Clone builds a new node around the same metadata object.
 */
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.UI.ApiConnector.Controls.TreeNodes
{
    public class OperationTreeNode : TreeNode
    {
        public OperationMetadata OperationMetadata { get; }

        public OperationTreeNode(OperationMetadata operationMetadata)
        {
            OperationMetadata = operationMetadata;
            ImageIndex = 2;
            SelectedImageIndex = 2;
            Text = operationMetadata.DisplayName ?? operationMetadata.Name;
            ToolTipText = operationMetadata.Description;
        }

        public override object Clone()
        {
            return new OperationTreeNode(OperationMetadata);
        }
    }
}
