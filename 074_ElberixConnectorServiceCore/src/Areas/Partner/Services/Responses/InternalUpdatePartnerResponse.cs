/*
 * The reply UpdatePartner requires; its Partner becomes that method's return value.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

public class InternalUpdatePartnerResponse : PartnerOperationResponse
{
    public IPartner Partner { get; set; }
}
