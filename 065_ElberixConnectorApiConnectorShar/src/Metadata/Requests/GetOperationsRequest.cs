using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Request for metadata on operations under certain node
/// </summary>
/// <seealso cref="MetadataRequest" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetOperationsRequest : MetadataRequest
{
    /// <summary>
    ///     Gets or sets the identifier of the parent container from which child metadata is to be retrieved.
    /// </summary>
    /// <value>The container identifier.</value>
    [DataMember]
    public string ContainerIdentifier { get; set; }

    /// <summary>
    ///     Gets or sets the parent operation container.
    /// </summary>
    /// <value>The operation container.</value>
    [DataMember]
    public OperationContainer OperationContainer { get; set; }

    [DataMember]
    public bool IncludeDisabledOperations { get; set; }

    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public override MetadataType RequestType => MetadataType.Operations;
}
