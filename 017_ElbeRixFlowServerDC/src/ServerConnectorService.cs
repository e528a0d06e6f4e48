/*
 * Records one connector service: its identity and description, endpoints for metadata, execution,
 * configuration, design and miscellaneous calls, key material, API key settings and capability
 * flags. ToShared builds the reduced form carried by SharedConnectorService.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerConnectorService
	{
		public ServerConnectorService()
		{
			
		}

		public Guid Id { get; set; }
		public string DisplayName { get; set; }

		public string Species { get; set; }

		public string Description { get; set; }

		public bool CanTestCredentials { get; set; }

        public string MetadataEndpoint { get; set; }
        public string ExecutionEndpoint { get; set; }
        public string ConfigurationEndpoint { get; set; }
	    public string MiscellaneousEndpoint { get; set; }
	    public string DesignEndpoint { get; set; }
        public DateTime LastContact { get; set; }
        public string Version { get; set; }
		public bool IsLocalService { get; set; }
		public bool PreferHttpApi { get; set; }
		public string ApiKey { get; set; }
		public string ApiKeyHeader { get; set; }
		public string ServicePublicKey { get; set; }
		public string PublicKey { get; set; }
		public string PrivateKey { get; set; }
		public string MachineName { get; set; }
		public string IPCNamedPipe { get; set; }
		public bool SupportsOutOfProcessManagement { get; set; }
		public bool SupportsDesignChannel { get; set; }

		/// <summary>
		/// Copies only eight properties: id, description, display name, the credential-test flag,
		/// last contact, version, the out-of-process flag and machine name. Endpoints, keys, the
		/// API key and all other properties stay out of the shared object.
		/// </summary>
		public SharedConnectorService ToShared()
		{
			return new SharedConnectorService
			{
				Id = this.Id,
				Description = this.Description,
				CanTestCredentials = this.CanTestCredentials,
				DisplayName = this.DisplayName,
				LastContact = this.LastContact,
				Version = this.Version,
				SupportsOutOfProcessManagement = this.SupportsOutOfProcessManagement,
				MachineName = this.MachineName
			};
		}
	}

 }
