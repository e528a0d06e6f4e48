using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Response to a request for a containers child containers
/// </summary>
/// <seealso cref="MetadataResponse" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetChildContainersResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the child items.
    /// </summary>
    /// <value>The child items.</value>
    [DataMember]
    public IList<OperationContainer> Containers { get; set; }
}
