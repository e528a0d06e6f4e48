/*
 * Returns the child nodes of the requested tree node, together with the cache and failure flags of
 * its base.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class GetChildNodesResponse : CacheableResponse
    {
        [DataMember]
        public IList<ApiTreeNode> ApiTreeNodes { get; set; }
    }
}
