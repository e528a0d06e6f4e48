/*
 * Reply type with a single serialized Updated flag alongside the inherited CorrelationId and
 * extension data.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class UpdatePartnerResponse : PartnerOperationResponse
{
    [DataMember]
    public bool Updated { get; set; }
}
