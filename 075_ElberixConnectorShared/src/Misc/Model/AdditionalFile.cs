/*
 * Extra file shipped alongside UI data: a version string, raw bytes and a file name. It appears in
 * the AdditionalFiles arrays of the task and management UI replies.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Model
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class AdditionalFile : IExtensibleDataObject
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public string FileName { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
