/*
 * Lightweight copy of a tree node's identifier and name, plus extensions that build a parent path
 * by returning a new array with one more entry at the end.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class ParentNode
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        public static ParentNode FromApiTreeNode(ApiTreeNode node)
        {
            return new ParentNode()
                       {DisplayName = node.DisplayName, Identifier = node.Identifier};
        }
    }

    public static class ParentNodeExtensions
    {
        /// <summary>
        /// Leaves the input array untouched. For 2 nodes it allocates 3 slots, copies the 2 and
        /// puts the converted parent last. The input must not be null.
        /// </summary>
        public static ParentNode[] And(this ParentNode[] nodes, ApiTreeNode newParent)
        {
            var newArray = new ParentNode[nodes.Length + 1];

            System.Array.Copy(nodes, newArray, nodes.Length);

            newArray[newArray.Length - 1] = ParentNode.FromApiTreeNode(newParent);

            return newArray;
        }

        /// <summary>
        /// Works the same way but appends the given ParentNode as is.
        /// </summary>
        public static ParentNode[] And(this ParentNode[] nodes, ParentNode newParent)
        {
            var newArray = new ParentNode[nodes.Length + 1];

            System.Array.Copy(nodes, newArray, nodes.Length);

            newArray[newArray.Length - 1] = newParent;

            return newArray;
        }
    }
}
