/*
 * Returns operations and triggers as separate lists. Triggers is a List rather than an IList, and
 * its data member name is set explicitly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class GetOperationsResponse : CacheableResponse
    {
        [DataMember]
        public IList<OperationDescription> Operations { get; set; }

        [DataMember(Name = "Triggers")]
        public List<TriggerDescription> Triggers { get; set; }
    }
}
