/*
 * Message pairs for managing metadata services by connector type. They cover registering a type
 * with a Uri, unregistering it, and looking up the Uri for a connector type and name. Each
 * registration response carries a single Error string.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class ServiceUnregistrationRequest
    {
        [DataMember]
        public string ConnectorType { get; set; }
    }
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class ServiceUnregistrationResponse
    {
        [DataMember]
        public string Error { get; set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class ServiceRegistrationRequest
    {
        [DataMember]
        public string ConnectorType { get; set; }
        /// <summary>
        /// Uri sent along with the connector type at registration.
        /// </summary>
        [DataMember]
        public Uri Uri { get; set; }
    }
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class ServiceRegistrationResponse
    {
        [DataMember]
        public string Error { get; set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class MetadataServiceInformationRequest
    {
        /// <summary>
        /// The lookup uses both the connector type and a connector name.
        /// </summary>
        [DataMember]
        public string ConnectorType { get; set; }
        [DataMember]
        public string ConnectorName { get; set; }
    }
    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class MetadataServiceInformationResponse
    {
        /// <summary>
        /// Uri returned for the requested connector.
        /// </summary>
        [DataMember]
        public Uri Uri { get; set; }
    }
}
