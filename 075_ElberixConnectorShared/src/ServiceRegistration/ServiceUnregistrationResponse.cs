/*
 * Unregistration reply with a single success flag. Like the registration reply, it derives from
 * MessageBase rather than ResponseMessageBase.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    [DataContract(Namespace = "http://vendor.example/connector/service/registration/1.0", IsReference = true)]
    public class ServiceUnregistrationResponse : MessageBase
    {
        [DataMember]
        public bool UnregistrationSuccessful { get; set; }
    }
}
