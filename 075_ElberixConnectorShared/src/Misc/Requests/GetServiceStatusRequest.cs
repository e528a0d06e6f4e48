/*
 * Request with no fields of its own; its concrete type and the inherited correlation id are all
 * that is sent.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Requests
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class GetServiceStatusRequest : MiscOperationRequest
    {
    }
}
