using System;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Base class for all metadata responses
/// </summary>
/// <seealso cref="IExtensibleDataObject" />
[KnownType(typeof(GetChildContainersResponse))]
[KnownType(typeof(GetFullApiResponse))]
[KnownType(typeof(GetOperationResponse))]
[KnownType(typeof(GetOperationsResponse))]
[KnownType(typeof(GetParametersResponse))]
[KnownType(typeof(GetRootNodesResponse))]
[KnownType(typeof(GetConnectorInformationResponse))]
[KnownType(typeof(WrappedMetadataResponse))]
[KnownType(typeof(WrappedMiscOperationResponse))]
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public abstract class MetadataResponse : IExtensibleDataObject
{
    /// <summary>
    ///     Gets or sets the correlation id for this response.
    /// </summary>
    /// <value>The correlation id.</value>
    [DataMember]
    public Guid CorrelationId { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

/// <summary>
///     Wrapper for metadata responses
/// </summary>
public class WrappedMetadataResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the response to be wrapped for streaming purposes.
    /// </summary>
    /// <value>The wrapped response.</value>
    [DataMember]
    public string WrappedResponse { get; set; }
}

/// <summary>
///     Wrapper for miscellaneous responses
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class WrappedMiscOperationResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the response to be wrapped for streaming purposes.
    /// </summary>
    /// <value>The wrapped response.</value>
    [DataMember]
    public MiscOperationResponse Response { get; set; }
}
