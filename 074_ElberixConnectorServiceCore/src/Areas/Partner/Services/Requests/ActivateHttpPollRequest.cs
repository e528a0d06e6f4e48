/*
 * Request type with no members of its own; only the inherited PartnerId is serialized.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ActivateHttpPollRequest : PartnerOperationRequest
{
   
}
