/*
 * Reply with no fields of its own; only its type and the inherited correlation id are sent.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetServiceStatusResponse : MiscOperationResponse
    {
    }
}
