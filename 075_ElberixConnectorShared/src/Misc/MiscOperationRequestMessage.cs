/*
 * Envelope for miscellaneous operations. It holds a connector id, a MiscOperation value and a
 * request object whose concrete type must be one of those MiscOperationRequest lists as known.
 */
using System;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Requests;

namespace Elberix.Connector.Shared.Misc
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class MiscOperationRequestMessage : MessageBase
    {
        [DataMember]
        public Guid ConnectorId { get; set; }

        [DataMember]
        public MiscOperation Operation { get; set; }

        [DataMember]
        public MiscOperationRequest Request { get; set; }
    }
}
