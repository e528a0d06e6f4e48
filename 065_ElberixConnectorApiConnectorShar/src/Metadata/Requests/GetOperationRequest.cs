using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Represents a request for metadata on, or execution of, an operation
/// </summary>
/// <seealso cref="MetadataRequest" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetOperationRequest : MetadataRequest
{
    /// <summary>
    ///     Gets or sets the identifier of the operation.
    /// </summary>
    /// <value>The operation idetifier.</value>
    [DataMember]
    public string OperationIdentifier { get; set; }

    /// <summary>
    ///     Gets or sets the name of the operation.
    /// </summary>
    /// <value>The operation name.</value>
    [DataMember]
    public string OperationName { get; set; }

    /// <summary>
    ///     Gets or sets names of the operations parameters.
    /// </summary>
    /// <value>The parameter names.</value>
    [DataMember]
    public string ParameterNames { get; set; }

    /// <summary>
    ///     Gets the parent container for this operation.
    /// </summary>
    /// <value>The parent container.</value>
    [DataMember]
    public ParentContainer[] ParentNodes { get; set; }

    #region Overrides of MetadataRequest

    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public override MetadataType RequestType => MetadataType.Operations;

    #endregion
}
