using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Shared;

namespace Elberix.Connector.ApiConnector.Shared.Metadata;

/// <summary>
///     Represents a metadata response message
/// </summary>
/// <seealso cref="ResponseMessageBase" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class MetadataResponseMessage : ResponseMessageBase
{
    /// <summary>
    ///     Gets or sets the type of the response.
    /// </summary>
    /// <value>The type of the response.</value>
    [DataMember]
    public MetadataType ResponseType { get; set; }

    /// <summary>
    ///     Gets or sets the actual response.
    /// </summary>
    /// <value>The metadata response.</value>
    [DataMember]
    public MetadataResponse Response { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether any metadata returned was cached
    /// </summary>
    /// <value><c>true</c> if one or more parts of the metadata response were cached; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool AnyDataCached { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether any aspect of the fetching of metadata failed
    /// </summary>
    /// <value><c>true</c> if any part of the metadata response failed; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool AnyFailures { get; set; }
}
