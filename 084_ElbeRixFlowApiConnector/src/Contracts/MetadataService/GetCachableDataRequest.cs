/*
 * Base for metadata requests whose answers may be cached, with a flag asking for data that does
 * not come from cache.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public abstract class GetCachableDataRequest : GetMetadataRequest
    {
        [DataMember]
        public bool NonCachedDataRequired { get; set; }
    }
}
