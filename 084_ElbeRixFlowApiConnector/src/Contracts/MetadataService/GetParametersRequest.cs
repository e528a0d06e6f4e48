/*
 * Asks for the parameters of one operation description, carrying the inherited connector name,
 * configuration and cache flag.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class GetParametersRequest : GetCachableDataRequest
    {
        [DataMember]
        public OperationDescription Operation { get; set; }
    }
}
