using System;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Requests;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Base class for all metadata requests
/// </summary>
/// <seealso cref="IExtensibleDataObject" />
[KnownType(typeof(GetChildContainersRequest))]
[KnownType(typeof(GetFullApiRequest))]
[KnownType(typeof(GetOperationRequest))]
[KnownType(typeof(GetOperationsRequest))]
[KnownType(typeof(GetParametersRequest))]
[KnownType(typeof(GetRootNodesRequest))]
[KnownType(typeof(GetConnectorInformationRequest))]
[KnownType(typeof(WrappedMetadataRequest))]
[KnownType(typeof(WrappedMiscOperationRequest))]
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public abstract class MetadataRequest : IExtensibleDataObject
{
    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public abstract MetadataType RequestType { get; }

    /// <summary>
    ///     Gets or sets the correlation id for this request.
    /// </summary>
    /// <value>The correlation id.</value>
    [DataMember]
    public Guid CorrelationId { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether disabled items should be included in the result.
    /// </summary>
    /// <value><c>true</c> if disabled items are to be included; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IncludeDisabledItems { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

/// <summary>
///     Wrapper for metadata requests
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class WrappedMetadataRequest : MetadataRequest
{
    /// <summary>
    ///     Gets or sets the request to be wrapped for streaming purposes.
    /// </summary>
    /// <value>The wrapped request.</value>
    [DataMember]
    public string Request { get; set; }

    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public override MetadataType RequestType => MetadataType.Wrapped;
}

/// <summary>
///     Wrapper for miscellaneous requests
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class WrappedMiscOperationRequest : MetadataRequest
{
    /// <summary>
    ///     Gets or sets the request to be wrapped for streaming purposes.
    /// </summary>
    /// <value>The wrapped request.</value>
    [DataMember]
    public MiscOperationRequest Request { get; set; }

    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    public override MetadataType RequestType => MetadataType.Misc;
}
