/*
 * Base for partner replies: a serialized CorrelationId, plus ExtensionData that keeps unrecognized
 * incoming members so they are written back out.
 */
using System;
using System.Runtime.Serialization;


namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class PartnerOperationResponse : IExtensibleDataObject
{    
    [DataMember]
    public Guid CorrelationId { get; set; }

    public ExtensionDataObject ExtensionData { get; set; }
}
