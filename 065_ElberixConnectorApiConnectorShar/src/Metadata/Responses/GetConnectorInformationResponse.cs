using System;
using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Response to a request for connector information
/// </summary>
/// <seealso cref="MetadataResponse" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetConnectorInformationResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the connector identifier.
    /// </summary>
    /// <value>The connector identifier.</value>
    [DataMember]
    public Guid ConnectorId { get; set; }

    /// <summary>
    ///     Gets or sets the field responses.
    /// </summary>
    /// <value>The field responses.</value>
    [DataMember]
    public string[] FieldResponses { get; set; }
}
