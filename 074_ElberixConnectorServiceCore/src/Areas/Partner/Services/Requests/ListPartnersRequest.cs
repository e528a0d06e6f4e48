/*
 * Member-less request that ListPartners enqueues; a ListPartnersResponse is the only reply that
 * call accepts.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ListPartnersRequest : PartnerOperationRequest
{    
}
