using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Represents a request for information about a connected connector
/// </summary>
/// <seealso cref="MetadataRequest" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetConnectorInformationRequest : MetadataRequest
{
    /// <summary>
    ///     Represents the core connector identifier.
    /// </summary>
    /// <value>The connector identifier.</value>
    [DataMember]
    public Guid ConnectorId { get; set; }

    /// <summary>
    ///     Gets or sets the fields.
    /// </summary>
    /// <value>The fields.</value>
    [DataMember]
    public string[] Fields { get; set; }

    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    public override MetadataType RequestType => MetadataType.Unsupported;
}
