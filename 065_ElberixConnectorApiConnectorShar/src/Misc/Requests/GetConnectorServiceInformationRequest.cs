using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Requests;

namespace Elberix.Connector.ApiConnector.Shared.Misc.Requests;

/// <summary>
///     Request for connector information
/// </summary>
/// <seealso cref="MiscOperationRequest" />
[DataContract(Namespace = "http://elberix.se/connector/service/miscellaneous/1.0", IsReference = true)]
public class GetConnectorServiceInformationRequest : MiscOperationRequest
{
}
