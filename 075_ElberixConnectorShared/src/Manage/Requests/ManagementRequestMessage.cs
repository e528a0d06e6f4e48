/*
 * Envelope that addresses one management request to a connector by id. The payload's concrete
 * subtype is resolved through ManagementRequest's known types.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Manage.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class ManagementRequestMessage : MessageBase
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public ManagementRequest ManagementRequest { get; set; }
    }
}
