/*
 * Queue envelope for a partner request: MessageBase supplies the correlation id, and the request
 * rides along as a serialized DataMember.
 */
using Elberix.Connector.Shared;
using System.Runtime.Serialization;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

#pragma warning disable CS1591

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class PartnerOperationRequestMessage : MessageBase
{
    [DataMember]
    public PartnerOperationRequest Request { get; set; }    
}
