using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Represents the response when requesting the entire API, or entire API from a server location
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetFullApiResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the containers.
    /// </summary>
    /// <value>The containers.</value>
    [DataMember]
    public List<OperationContainer> Containers { get; set; }
}
