/*
 * The reply ListPartners requires; its Partners array is returned as is, so a null or empty array
 * reaches the caller unchanged.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ListPartnersResponse : PartnerOperationResponse
{
    [DataMember]
    public IPartner[] Partners { get; set; }
}
