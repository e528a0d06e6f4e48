using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Response to a request for the operations in a certain container
/// </summary>
/// <seealso cref="MetadataResponse" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetOperationResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the operation.
    /// </summary>
    /// <value>The operation.</value>
    [DataMember]
    public OperationMetadata Operation { get; set; }
}
