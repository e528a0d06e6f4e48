using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Represents a request for metadata on parameters for an operation
/// </summary>
/// <seealso cref="MetadataRequest" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetParametersRequest : MetadataRequest
{
    /// <summary>
    ///     Gets or sets the identifier of the operation.
    /// </summary>
    /// <value>The operation identifier.</value>
    [DataMember]
    public string OperationIdentifier { get; set; }

    /// <summary>
    ///     Gets or sets the operation.
    /// </summary>
    /// <value>The operation.</value>
    [DataMember]
    public OperationMetadata OperationMetadata { get; set; }

    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public override MetadataType RequestType => MetadataType.Parameters;
}
