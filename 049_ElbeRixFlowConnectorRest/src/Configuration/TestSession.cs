/*
 * Holds the inputs for one test call of an operation: the base URL, parameter test values, body
 * and content type, plus basic, token and API-key credentials. ExtensionData, from
 * IExtensibleDataObject, keeps unknown data members through a round trip of deserializing and
 * serializing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class TestSession : IExtensibleDataObject
    {

        [DataMember]
        public string BaseUrl { get; set; }

        [DataMember]
        public Operation Operation { get; set; }

        [DataMember]
        public List<ParameterWithValue> ParameterValues { get; set; }

        [DataMember]
        public string BodyContent { get; set; }

        [DataMember]
        public string BasicAdminUser { get; set; }

        [DataMember]
        public string BasicAdminPassword { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public Dictionary<string, string> ApiKeyValues { get; set; }

        [DataMember]
        public string ContentType { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
