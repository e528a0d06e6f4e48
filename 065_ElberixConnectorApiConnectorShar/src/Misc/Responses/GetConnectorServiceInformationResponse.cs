using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.ApiConnector.Shared.Misc.Responses;

/// <summary>
///     Response to a request of metadata
/// </summary>
/// <seealso cref="GetConnectorServiceInformationResponse" />
[DataContract(Namespace = "http://elberix.se/connector/service/miscellaneous/1.0", IsReference = true)]
public class GetConnectorServiceInformationResponse : MiscOperationResponse
{
    /// <summary>
    ///     Gets or sets the displayname of the service
    /// </summary>
    /// <value>The displayname of the service.</value>
    [DataMember]
    public string DisplayName { get; set; }

    /// <summary>
    ///     Gets or sets the description of the service.
    /// </summary>
    /// <value>The description.</value>
    [DataMember]
    public string Description { get; set; }

    /// <summary>
    ///     Gets or sets the species.
    /// </summary>
    /// <value>The species name.</value>
    [DataMember]
    public string Species { get; set; }

    /// <summary>
    ///     Gets or sets the species friendly name
    /// </summary>
    /// <value>The species friendly name.</value>
    [DataMember]
    public string SpeciesFriendlyName { get; set; }

    /// <summary>
    ///     Gets or sets the version of the service
    /// </summary>
    /// <value>The version of the service.</value>
    [DataMember]
    public string Version { get; set; }

    /// <summary>
    ///     Gets or sets the version suffix of the service.
    /// </summary>
    /// <value>The version suffix.</value>
    [DataMember]
    public string VersionSuffix { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether version is prerelease.
    /// </summary>
    /// <value><c>true</c> if version is prerelease; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IsPrerelease { get; set; }
}
