/*
 * Serializable description of one connector operation: its identity, display data, side-effect
 * flag, input and output parameters, parent nodes and authorization requirements. HelpLink is
 * either a value that was set explicitly or one built on demand from the parent node chain and the
 * identifier. Serialization callbacks raise a flag while writing so that no built link is emitted.
 * After deserialization, a missing ParentNodes is replaced by an empty array.
 */
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Framework;
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3"), KnownType(typeof(MethodParameterDescription)),
     KnownType(typeof(InputParameterDescription)), KnownType(typeof(AssemblyMethodDescription)),
     KnownType(typeof(OutputParamterDescription))]
    public class OperationDescription : IExtensibleDataObject
    {
        private string helpLink;

        [DataMember]
        public string Icon { get; set; } = string.Empty;

        [DataMember]
        public int Order { get; set; } = 1;

        /// <summary>
        /// Both the identifier and the display name must be non-empty, and Identifier and
        /// HasSideEffects cannot be changed from outside the class afterwards.
        /// </summary>
        protected OperationDescription(string identifier, string displayName, bool hasSideEffects)
        {
            Arg.ThrowIfNullOrEmpty(identifier, "identifier");
            Arg.ThrowIfNullOrEmpty(displayName, "displayName");

            Identifier = identifier;
            DisplayName = displayName;
            HasSideEffects = hasSideEffects;
        }

        [DataMember]
        public string Identifier { get; private set; }

        [DataMember(IsRequired = false)]
        public Guid? Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public bool HasSideEffects { get; private set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public virtual IList<InputParameterDescription> Inputs { get; set; }

        [DataMember]
        public virtual IList<OutputParamterDescription> Outputs { get; set; }

        [DataMember]
        public ParentNode[] ParentNodes { get; set; }

        [DataMember]
        public AuthorizationRequirements AuthorizationRequirements { get; set; }

        private bool isSerializing;

        /// <summary>
        /// The Guid's string form is used when Id is set; otherwise the plain Identifier is used.
        /// </summary>
        public virtual string GetGlobalIdentifier()
        {
            return Id.HasValue ? Id.Value.ToString() : Identifier;
        }

        public virtual void AttachInputsEvents() { }

        public override string ToString()
        {
            return DisplayName;
        }

        [DataMember]
        public virtual string HelpLink
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(helpLink))
                {
                    return helpLink;
                }

                // While serializing, a blank stored link is written as null instead of a built
                // one, so a deserialized copy of this class rebuilds the link when it is read.
                if (isSerializing)
                {
                    //return empty instead of throwing since we don't want to risk that serialization fails in any way
                    return null;
                }

                // Any exception, such as ParentNodes still being null on an instance created by
                // the constructor, makes the getter return an empty string.
                try
                {
                    //build locally if not serializing
                    var sb = new StringBuilder();

                    // For example, a first parent named "My Api", a second parent with identifier
                    // "Ns.Outer+Inner" and Identifier "GetItem" give "_my_api_inner_getitem",
                    // which is trimmed to "my_api_inner_getitem". Later parents contribute only
                    // the text after their last '+'.
                    if (ParentNodes.Length > 0)
                    {
                        sb.Append("_" + ParentNodes[0].DisplayName.ToLower().Replace(" ", "_"));

                        for (var i = 1; i < ParentNodes.Length; i++)
                        {
                            sb.Append("_" + ParentNodes[i].Identifier.Split('+').Last().ToLower());
                        }
                    }

                    sb.Append("_" + Identifier.ToLower());
                    return sb.ToString().TrimStart('_');
                }
                catch
                {
                    //we don't want to risk that anything fails so just return empty
                    return string.Empty;
                }
            }
            set
            {
                helpLink = value;
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // The HelpLink getter reads this flag, and OnSerialized clears it again.
            isSerializing = true;
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            isSerializing = false;
        }

        [OnDeserialized]
        private void SetValuesOnDeserialized(StreamingContext context)
        {            
            // Ensures ParentNodes is non-null after reading a payload that lacks it, so the
            // HelpLink builder can read its Length and index it.
            if (ParentNodes is null)
            {
                ParentNodes = new ParentNode[0];
            }
        }

        [DataMember]
        public FileInputRequirement FileInputRequirement { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
