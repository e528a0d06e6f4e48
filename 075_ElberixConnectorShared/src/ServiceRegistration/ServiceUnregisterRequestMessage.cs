/*
 * Unregister request carrying one Guid id over the MessageBase fields; an id that is never set is
 * sent as Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    [DataContract(Namespace = "http://vendor.example/connector/service/registration/1.0", IsReference = true)]
    public class ServiceUnregisterRequestMessage : MessageBase
    {
        [DataMember]
        public Guid Id { get; set; }
    }
}
