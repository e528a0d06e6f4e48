/*
 * Base for the partner requests: it carries a serialized PartnerId, and ExtensionData keeps
 * unknown incoming members so they survive reserialization.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class PartnerOperationRequest : IExtensibleDataObject
{
    [DataMember]
    public Guid PartnerId { get; set; }

    public ExtensionDataObject ExtensionData { get; set; }
}
