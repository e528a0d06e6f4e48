using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Responses;

/// <summary>
///     Response to a request for the child nodes in a certain container
/// </summary>
/// <seealso cref="MetadataResponse" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetOperationsResponse : MetadataResponse
{
    /// <summary>
    ///     Gets or sets the operations.
    /// </summary>
    /// <value>The operations.</value>
    [DataMember]
    public List<OperationMetadata> Operations { get; set; }

    /// <summary>
    ///     The currently available triggers (for applicable connectors)
    /// </summary>
    /// <value>The triggers.</value>
    [DataMember]
    public List<TriggerMetadata> Triggers { get; set; }
}
