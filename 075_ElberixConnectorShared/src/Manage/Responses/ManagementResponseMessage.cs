/*
 * Envelope that carries one management reply over the common response-message fields. The reply's
 * concrete subtype comes from ManagementResponse's known types.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Manage.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class ManagementResponseMessage : ResponseMessageBase
    {
        [DataMember]
        public ManagementResponse Response { get; set; }
    }
}
