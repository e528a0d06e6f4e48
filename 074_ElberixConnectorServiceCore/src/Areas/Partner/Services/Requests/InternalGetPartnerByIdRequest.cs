/*
 * Marker request; GetPartnerById fills the inherited PartnerId to name the partner it wants.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

public class InternalGetPartnerByIdRequest : PartnerOperationRequest
{
}
