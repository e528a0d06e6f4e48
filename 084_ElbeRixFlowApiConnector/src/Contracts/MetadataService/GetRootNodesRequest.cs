/*
 * Asks for the top-level tree nodes and needs nothing beyond the inherited members.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class GetRootNodesRequest : GetCachableDataRequest
    {
    }
}
