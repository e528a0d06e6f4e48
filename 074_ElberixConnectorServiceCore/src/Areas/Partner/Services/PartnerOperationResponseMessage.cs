/*
 * Response envelope for partner operations, plus an EnsureSuccess extension that turns a failed
 * envelope into a PartnerOperationFailedException carrying its correlation id and error text.
 */
using Elberix.Connector.Shared;
using System.Runtime.Serialization;
using Elberix.Connector.Service.Core.Areas.Partner.Exceptions;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

#pragma warning disable CS1591

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class PartnerOperationResponseMessage : ResponseMessageBase
{
    [DataMember]
    public PartnerOperationResponse Response { get; set; }
}

public static class ResponseMessageExtensionMethods
{
    public static void EnsureSuccess(this PartnerOperationResponseMessage message)
    {
        // HasFailed comes from ResponseMessageBase; when it is false the method returns without
        // any effect.
        if (message.HasFailed)
            throw new PartnerOperationFailedException(message.CorrelationId, message.ErrorMessage);
    }
}
