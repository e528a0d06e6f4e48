/*
 * Task UI package with the same fields as GetManagementUIResponse. Editor, UIKind and
 * AdditionalFile are reached through the Model prefix because Misc.Model is not imported here.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetTaskUIResponse : MiscOperationResponse
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public Model.Editor Editor { get; set; }

        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Raw UI bytes; the IsCompressed and UIKind members of this same reply accompany them.
        /// </summary>
        [DataMember]
        public byte[] UIData { get; set; }

        [DataMember]
        public Model.UIKind UIKind { get; set; }

        [DataMember]
        public Model.AdditionalFile[] AdditionalFiles { get; set; }

        [DataMember]
        public bool IsCompressed { get; set; }
    }
}
