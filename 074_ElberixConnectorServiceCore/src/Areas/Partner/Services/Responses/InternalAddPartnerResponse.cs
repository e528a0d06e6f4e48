/*
 * In-process reply carrying a partner object, declared without data-contract attributes.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

public class InternalAddPartnerResponse : PartnerOperationResponse
{
    public IPartner Partner { get; set; }
}
