/*
 * Envelope for a miscellaneous reply. It pairs a MiscOperation value with a response object whose
 * subtype is resolved through MiscOperationResponse's known types.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Shared.Misc
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class MiscOperationResponseMessage : ResponseMessageBase
    {
        [DataMember]
        public MiscOperation Operation { get; set; }

        [DataMember]
        public MiscOperationResponse Response { get; set; }
    }
}
