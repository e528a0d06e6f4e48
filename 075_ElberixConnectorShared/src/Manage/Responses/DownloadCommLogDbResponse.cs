/*
 * Management reply that returns a byte array. It can be delivered as a ManagementResponse because
 * that base lists it as known.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Manage.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class DownloadCommLogDbResponse : ManagementResponse
    {
        [DataMember]
        public byte[] Data { get; set; }
    }
}
