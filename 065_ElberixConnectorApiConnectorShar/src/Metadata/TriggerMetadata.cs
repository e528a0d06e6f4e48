using System.Runtime.Serialization;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata;

/// <summary>
///     Represents a trigger that exposes an event as an API executable item
/// </summary>
/// <seealso cref="OperationMetadata" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class TriggerMetadata : OperationMetadata
{
}
