/*
 * Reply type whose one serialized flag, ActivationSucceeded, reports the outcome alongside the
 * inherited correlation id.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ActivateHttpPollResponse : PartnerOperationResponse
{
    [DataMember]
    public bool ActivationSucceeded { get; set; }
}
