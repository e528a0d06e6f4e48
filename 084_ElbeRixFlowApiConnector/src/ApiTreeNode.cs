/*
 * Data-contract node of the API tree used for browsing metadata. It carries an identifier, display
 * name, description, icon, optional id, child nodes, operations and parent references. IsReference
 * preserves shared or cyclic node references during serialization, and the KnownType entries let
 * assembly tree nodes and error nodes travel as this type. ExtensionData keeps members unknown to
 * this contract through a round trip.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;

namespace ElbeRix.Flow.ApiConnector
{
    [DataContract(Namespace = ApiConnectorBase.CurrentNamespace, IsReference = true)]
    [KnownType(typeof(AssemblyApiTreeNode))]
    [KnownType(typeof(ErrorNode))]
    public class ApiTreeNode : IExtensibleDataObject
    {
        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string Icon { get; set; } = string.Empty;

        public ApiTreeNode(string identifier, string displayName)
        {
            Identifier = identifier;
            DisplayName = displayName;
            // ParentNodes starts as an empty array. ChildNodes and Operations are not initialized
            // and may be null.
            ParentNodes = new ParentNode[0];
        }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember(IsRequired = false)]
        public Guid? Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public IList<ApiTreeNode> ChildNodes { get; set; }

        [DataMember]
        public IList<OperationDescription> Operations { get; set; }

        [DataMember]
        public ParentNode[] ParentNodes { get; set; }

        /// <summary>
        /// The data contract serializer does not run the constructor, so this restores the non-null
        /// ParentNodes rule for payloads that omit or null that member.
        /// </summary>
        [OnDeserialized]
        private void SetValuesOnDeserialized(StreamingContext context)
        {
            if (ParentNodes == null)
            {
                ParentNodes = new ParentNode[0];
            }
        }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
