/*
 * In-process request carrying a whole partner object, declared without data-contract attributes.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

public class InternalAddPartnerRequest : PartnerOperationRequest
{
    public IPartner Partner { get; set; } 
}
