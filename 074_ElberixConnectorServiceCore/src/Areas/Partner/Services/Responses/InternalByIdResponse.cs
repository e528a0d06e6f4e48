/*
 * The reply GetPartnerById requires; its Partner is handed straight back to the caller.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

public class InternalByIdResponse : PartnerOperationResponse
{
    public IPartner Partner { get; set; }
}
