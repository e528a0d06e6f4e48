/*
 * Request type whose only own member is a plain public field; without a DataMember attribute, that
 * field is left out of the serialized contract.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class DeactivateHttpPollRequest : PartnerOperationRequest
{
    /// <summary>
    /// Expected response
    /// </summary>
    public string ExpectedResponse = nameof(ActivateHttpPollResponse);
}
