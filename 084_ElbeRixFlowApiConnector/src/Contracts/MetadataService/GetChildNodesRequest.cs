/*
 * Asks for the children of the given tree node, carrying the inherited connector name,
 * configuration and cache flag.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class GetChildNodesRequest : GetCachableDataRequest
    {
        [DataMember]
        public ApiTreeNode ApiTreeNode { get; set; }
    }
}
