using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Response for a request to get the root nodes
/// </summary>
/// <seealso cref="MetadataResponse" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetRootNodesResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the top level nodes.
    /// </summary>
    /// <value>The top level nodes.</value>
    [DataMember]
    public List<OperationContainer> Containers { get; set; }
}
