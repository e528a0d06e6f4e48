/*
 * Returns the parameter descriptions of the requested operation, alongside the cache and failure
 * flags from CacheableResponse.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class GetParametersResponse : CacheableResponse
    {
        [DataMember]
        public IList<MethodParameterDescription> Parameters { get; set; }
    }
}
