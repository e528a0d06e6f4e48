/*
 * Reply type carrying one serialized PartnerId; unlike the nullable Id on the add request, this
 * Guid is not nullable and always holds a value.
 */
using System;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class AddPartnerResponse : PartnerOperationResponse
{
    [DataMember]
    public Guid PartnerId { get; set; }
}
