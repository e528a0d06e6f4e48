/*
 * Base for metadata responses, with flags for whether any data came from cache and whether
 * anything failed. IExtensibleDataObject keeps unknown members across round trips.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public abstract class CacheableResponse : IExtensibleDataObject
    {
        [DataMember]
        public bool AnyDataCached { get; set; }

        [DataMember]
        public bool AnyFailures { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
