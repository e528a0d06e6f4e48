/*
 * Carries one boolean verdict from a design-time check, on top of the common response fields
 * inherited from ResponseBase.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.DesignTime.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/designtime/1.0", IsReference = true)]
    public class CheckStringResponse : ResponseBase
    {
        [DataMember]
        public bool IsValid { get; set; }
    }
}
