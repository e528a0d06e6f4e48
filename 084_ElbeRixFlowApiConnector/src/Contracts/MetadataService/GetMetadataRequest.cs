/*
 * Common base of metadata requests, giving every derived request a connector name and a
 * string-to-string configuration dictionary.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public abstract class GetMetadataRequest
    {
        [DataMember]
        public Dictionary<string, string> Configuration { get; set; }

        [DataMember]
        public string ConnectorName { get; set; }
    }
}
