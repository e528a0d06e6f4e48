/*
 * Request type adding no members, so it serializes only the PartnerId it inherits.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class DeletePartnerRequest : PartnerOperationRequest
{  
}
