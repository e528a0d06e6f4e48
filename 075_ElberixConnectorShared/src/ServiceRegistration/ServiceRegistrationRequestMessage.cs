/*
 * Describes a connector for registration. It carries the connector's identity, label and
 * description, and its machine name. It also lists the endpoints for metadata, execution,
 * configuration, miscellaneous and design calls. The rest covers version, API key and header,
 * public key, named pipe, capability flags and the configuration keys it accepts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.ServiceRegistration
{
	[DataContract(Namespace = Constants.Namespaces.ServiceRegistrationNamespace, IsReference = true)]
	public class ServiceRegistrationRequestMessage : MessageBase
	{
		[DataMember]
		public Guid Id { get; set; }
		[DataMember]
		public string DisplayName { get; set; }
		[DataMember]
		public string Species { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string MachineName { get; set; }
		[DataMember]
		public bool CanTestCredentials { get; set; }
		[DataMember]
		public string MetadataEndpoint { get; set; }
		[DataMember]
		public string ExecutionEndpoint { get; set; }
		[DataMember]
		public string ConfigurationEndpoint { get; set; }
		[DataMember]
		public string MiscellaneousEndpoint { get; set; }
		[DataMember]
		public string DesignEndpoint { get; set; }
		[DataMember]
		public string Version { get; set; }
		[DataMember]
		public bool PreferHttpApi { get; set; }
		[DataMember]
		public string PublicKey { get; set; }
		[DataMember]
		public string ApiKey { get; set; }
		[DataMember]
		public string ApiKeyHeader { get; set; }
		/// <summary>
		/// The settings the connector accepts. Keys can refer to each other through ParentId and
		/// Id.
		/// </summary>
		[DataMember]
		public List<ConnectorConfigurationKey> ConfigurationKeys { get; set; }
		[DataMember]
		public string IPCNamedPipe { get; set; }

		/// <summary>
		/// Denotes that this connector supports the design interface
		/// </summary>
		[DataMember]
		public bool SupportsDesignChannel { get; set; }

        /// <summary>
        /// Because MessageBase keeps unknown elements in ExtensionData, a reader whose contract
        /// lacks this member keeps the value rather than dropping it.
        /// </summary>
        [DataMember]
		public bool SupportsOutOfProcessManagement { get; set; }
	}
}
