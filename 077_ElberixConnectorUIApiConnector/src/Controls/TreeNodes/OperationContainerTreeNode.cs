/*
 * A tree node for an operation container, labelled with the display name or, if that is missing,
 * the name. It starts with a DummyNode child, so it can be expanded before its real children
 * exist. HasLoadedChildren reports true once no placeholder remains. Clone rebuilds the node
 * around the same container. ContainerWithoutOperationsAndChildNodes returns a serialized copy of
 * the container with its nested content removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.UI.ApiConnector.Controls.TreeNodes
{
    public class OperationContainerTreeNode : TreeNode
    {
        public OperationContainer Container { get; }

        public OperationContainerTreeNode(OperationContainer container)
        {
            Container = container;
            ImageIndex = 0;
            SelectedImageIndex = 0;
            Text = container.DisplayName ?? container.Name;
            ToolTipText = container.Description;
            Nodes.Add(new DummyNode());
        }

        /// <summary>
        /// The new node starts with its own placeholder. That placeholder is cleared only when this
        /// node has loaded children; after that, each child of this node is cloned into the new
        /// node.
        /// </summary>
        public override object Clone()
        {
            var clone = new OperationContainerTreeNode(Container);
            if (HasLoadedChildren)
                clone.Nodes.Clear();
            foreach (TreeNode node in Nodes)
                clone.Nodes.Add(node.Clone() as TreeNode);
            return clone;
        }

        public bool HasLoadedChildren =>
            !Nodes.OfType<DummyNode>().Any();

        /// <summary>
        /// Makes a deep copy by writing the container with DataContractSerializer and reading it
        /// back. knownTypes must list any derived types inside it. Only the copy loses its
        /// ChildNodes and Operations; the original is untouched.
        /// </summary>
        public OperationContainer ContainerWithoutOperationsAndChildNodes(IEnumerable<System.Type> knownTypes)
        {
            var ser = new DataContractSerializer(Container.GetType(), knownTypes: knownTypes);
            var memoryStream = new System.IO.MemoryStream();
            ser.WriteObject(memoryStream, Container);
            memoryStream.Position = 0;
            var clone = ser.ReadObject(memoryStream) as OperationContainer;
            clone.ChildNodes = null;
            clone.Operations = null;
            memoryStream.Dispose();
            return clone;
        }
    }
}
