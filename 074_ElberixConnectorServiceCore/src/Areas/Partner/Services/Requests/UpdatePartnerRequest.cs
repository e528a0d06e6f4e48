using System.Runtime.Serialization;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

/// <summary>
/// The partner to update is given by the inherited PartnerId; there is no separate Id field as in
/// AddPartnerRequest.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class UpdatePartnerRequest : PartnerOperationRequest
{
    /// <summary>
    /// Name of the integration partner
    /// </summary>
    [DataMember]
    public string Name { get; set; }
    
    /// <summary>
    /// Version of the integration
    /// </summary>
    [DataMember]
    public string Version { get; set; }
    
    /// <summary>
    /// Tags of the integration partners
    /// </summary>
    [DataMember]
    public PartnerTag[] PartnerTags { get; set; }


    /// <summary>
    /// HTTP API integration settings
    /// </summary>
    [DataMember]
    public HttpApiIntegration HttpApiIntegration { get; set; }

    /// <summary>
    /// HTTP Poll integration settings
    /// </summary>
    [DataMember]
    public HttpPollIntegration HttpPollIntegration { get; set; }
}
