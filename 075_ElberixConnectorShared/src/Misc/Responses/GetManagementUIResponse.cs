/*
 * Management UI package: file name, editor description, version, UI bytes with their UIKind,
 * additional files and an IsCompressed flag.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetManagementUIResponse : MiscOperationResponse
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public Editor Editor { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public byte[] UIData { get; set; }

        [DataMember]
        public UIKind UIKind { get; set; }

        [DataMember]
        public AdditionalFile[] AdditionalFiles { get; set; }

        /// <summary>
        /// The field set is identical to GetTaskUIResponse's. Keeping a separate known type lets a
        /// receiver tell the two replies apart by type.
        /// </summary>
        [DataMember]
        public bool IsCompressed { get; set; }
    }
}
