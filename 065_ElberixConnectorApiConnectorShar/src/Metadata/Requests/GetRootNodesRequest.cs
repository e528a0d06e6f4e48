using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Request for metadata on the topmost nodes
/// </summary>
/// <seealso cref="MetadataRequest" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetRootNodesRequest : MetadataRequest
{
    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public override MetadataType RequestType => MetadataType.RootNodes;
}
