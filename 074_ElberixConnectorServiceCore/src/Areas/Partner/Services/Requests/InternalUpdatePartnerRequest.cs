/*
 * In-process request that UpdatePartner fills with the partner object to send.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

public class InternalUpdatePartnerRequest : PartnerOperationRequest
{
    public IPartner Partner { get; set; } 
}
