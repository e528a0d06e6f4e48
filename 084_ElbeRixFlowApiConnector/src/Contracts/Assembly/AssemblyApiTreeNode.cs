/*
 * Tree node for assembly-based APIs. It adds an OriginType that is not serialized, because it has
 * no DataMember, and a recursive check for whether the node or any assembly-node descendant has
 * operations.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.Assembly
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class AssemblyApiTreeNode : ApiTreeNode
    {
        public AssemblyApiTreeNode(string identifier, string displayName)
            : base(identifier, displayName)
        {
        }

        public Type OriginType { get; set; }

        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Searches depth-first and returns true at the first node with a non-empty Operations
        /// list. Children that are other ApiTreeNode types are skipped.
        /// </summary>
        public bool HasOperations()
        {
            if (this.Operations != null && this.Operations.Any())
            {
                return true;
            }

            if (this.ChildNodes == null || this.ChildNodes.Any() == false)
            {
                return false;
            }

            return this.ChildNodes.OfType<AssemblyApiTreeNode>().Any(c => c.HasOperations());
        }
    }
}
