/*
 * Reply to a service registration. It carries a success flag, endpoint strings for unregistering
 * and for metadata, execution, configuration update, miscellaneous and design traffic, legacy
 * connector configurations, and the server's name, version and public key as strings. It derives
 * from MessageBase rather than ResponseMessageBase.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    [DataContract(Namespace = "http://vendor.example/connector/service/registration/1.0", IsReference = true)]
    public class ServiceRegistrationResponseMessage : MessageBase
    {
        [DataMember]
        public bool RegistrationSuccessful { get; set; }

        /// <summary>
        /// Most traffic kinds come as a request and response pair of endpoint strings.
        /// ConfigurationUpdateEndpoint stands as a third, alongside its own pair.
        /// </summary>
        [DataMember]
        public string UnregisterEndpoint { get; set; }

        [DataMember]
        public string MetadataRequestEndpoint { get; set; }

        [DataMember]
        public string MetadataResponseEndpoint { get; set; }

        [DataMember]
        public string ExecutionRequestEndpoint { get; set; }

        [DataMember]
        public string ExecutionResponseEndpoint { get; set; }

        [DataMember]
        public string ConfigurationUpdateRequestEndpoint { get; set; }

        [DataMember]
        public string ConfigurationUpdateResponseEndpoint { get; set; }

        [DataMember]
        public string ConfigurationUpdateEndpoint { get; set; }

        [DataMember]
        public string MiscellaneousRequestEndpoint { get; set; }

        [DataMember]
        public string MiscellaneousResponseEndpoint { get; set; }

        [DataMember]
        public LegacyConnectorConfiguration[] LegacyConnectorConfigurations { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string ServerVersion { get; set; }

        [DataMember]
        public string ServerPublicKey { get; set; }

        /// <summary>
        /// Without an Order setting, DataContractSerializer writes members alphabetically, so
        /// declaring these last does not change their position on the wire.
        /// </summary>
        [DataMember]
        public string DesignRequestEndpoint { get; set; }

        [DataMember]
        public string DesignResponseEndpoint { get; set; }
    }
}
