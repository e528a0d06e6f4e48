using System;
using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Misc.Requests;

namespace Elberix.Connector.ApiConnector.Shared.Metadata;

/// <summary>
///     Represents a request for a certain set of connector metadata
/// </summary>
/// <seealso cref="MessageBase" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class MetadataRequestMessage : MessageBase
{
    /// <summary>
    ///     Gets or sets the connector identifier.
    /// </summary>
    /// <value>The connector identifier.</value>
    [DataMember]
    public Guid ConnectorId { get; set; }

    /// <summary>
    ///     Gets or sets the type of the request.
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public MetadataType RequestType => Request?.RequestType ?? MetadataType.Unsupported;

    /// <summary>
    ///     Gets or sets the actual request.
    /// </summary>
    /// <value>The metadata request.</value>
    [DataMember]
    public MetadataRequest Request { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether metadata must be fetched form the source (if possible)
    /// </summary>
    /// <value><c>true</c> if [no cache required]; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool NonCachedDataRequired { get; set; }

    /// <summary>
    ///     Validates the message
    /// </summary>
    /// <returns>MessageValidationResults.</returns>
    public override MessageValidationResults Validate()
    {
        // Base checks run first so their messages come before the connector check in the combined
        // result.
        var res = base.Validate();

        // An empty Guid is what an unset ConnectorId deserializes to, so it is treated as missing.
        // The message is added to the result and nothing is thrown, so callers must inspect
        // ErrorMessages.
        if (ConnectorId == Guid.Empty) res.ErrorMessages.Add("Connector id missing");

        // The result is returned even when it holds errors; this method never rejects the message
        // itself.
        return res;
    }
}
