/*
 * Holds one stored connector service row and converts it to and from the ServerConnectorService
 * object that CrudConnectorSource hands out and accepts. CrudConnectorSource declares this type as
 * a table. It writes through FromServerConnector and InsertOrReplace, and reads rows back through
 * ToServerConnectorService. Both mappers copy all 23 properties one to one, with no serializer
 * involved. Endpoints, keys and flags are therefore stored as exactly the plain strings, booleans
 * and times they arrive as.
 */
using System;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Connector
{
    /// <summary>
    /// The Table attribute carries the stored table name DBConnectorService, so renaming the class
    /// does not rename the table.
    /// </summary>
    [Table("DBConnectorService")]
    public class ConnectorServiceRecord
    {
        /// <summary>
        /// Key that GetConnectorServiceOrNull and DeleteConnectorService match on, and the Guid
        /// that ServiceConnectorRecord.ConnectorService and the configuration keys'
        /// ConnectorService column refer to.
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string MachineName { get; set; }

        public string Species { get; set; }

        public bool CanTestCredentials { get; set; }

        public string MetadataEndpoint { get; set; }

        public string ExecutionEndpoint { get; set; }

        public string ConfigurationEndpoint { get; set; }

        public string MiscellaneousEndpoint { get; set; }

        public string DesignEndpoint { get; set; }

        /// <summary>
        /// Copied unchanged in both directions; no time zone conversion happens in either mapper.
        /// </summary>
        public DateTime LastContact { get; set; }

        public string Version { get; set; }

        public bool IsLocalService { get; set; }

        public bool PreferHttpApi { get; set; }

        public string ServicePublicKey { get; set; }

        public string PublicKey { get; set; }

        public string PrivateKey { get; set; }

        public string ApiKey { get; set; }

        public string ApiKeyHeader { get; set; }

        public string IPCNamedPipe { get; set; }

        public bool SupportsOutOfProcessManagement { get; set; }

        public bool SupportsDesignChannel { get; set; }

        /// <summary>
        /// Builds a new ServerConnectorService from every column; a property added to the record
        /// must be added here and in FromServerConnector, or it silently stays at its default after
        /// a round trip.
        /// </summary>
        public ServerConnectorService ToServerConnectorService()
        {
            return new ServerConnectorService
            {
                Id = Id,
                DisplayName = DisplayName,
                ConfigurationEndpoint = ConfigurationEndpoint,
                ExecutionEndpoint = ExecutionEndpoint,
                LastContact = LastContact,
                MetadataEndpoint = MetadataEndpoint,
                MiscellaneousEndpoint = MiscellaneousEndpoint,
                DesignEndpoint = DesignEndpoint,
                Species = Species,
                Version = Version,
                IsLocalService = IsLocalService,
                PreferHttpApi = PreferHttpApi,
                Description = Description,
                MachineName = MachineName,
                CanTestCredentials = CanTestCredentials,
                ServicePublicKey = ServicePublicKey,
                PublicKey = PublicKey,
                PrivateKey = PrivateKey,
                ApiKey = ApiKey,
                ApiKeyHeader = ApiKeyHeader,
                IPCNamedPipe = IPCNamedPipe,
                SupportsOutOfProcessManagement = SupportsOutOfProcessManagement,
                SupportsDesignChannel = SupportsDesignChannel
            };
        }

        /// <summary>
        /// Reverse of ToServerConnectorService, field for field; a null argument throws
        /// NullReferenceException on the first property read. Both StoreOrUpdateConnectorService
        /// and UpdateConnectorService build their rows here.
        /// </summary>
        public static ConnectorServiceRecord FromServerConnector(ServerConnectorService connectorService)
        {
            return new ConnectorServiceRecord
            {
                Id = connectorService.Id,
                DisplayName = connectorService.DisplayName,
                ConfigurationEndpoint = connectorService.ConfigurationEndpoint,
                ExecutionEndpoint = connectorService.ExecutionEndpoint,
                LastContact = connectorService.LastContact,
                MetadataEndpoint = connectorService.MetadataEndpoint,
                MiscellaneousEndpoint = connectorService.MiscellaneousEndpoint,
                DesignEndpoint = connectorService.DesignEndpoint,
                Species = connectorService.Species,
                Version = connectorService.Version,
                IsLocalService = connectorService.IsLocalService,
                PreferHttpApi = connectorService.PreferHttpApi,
                Description = connectorService.Description,
                MachineName = connectorService.MachineName,
                CanTestCredentials = connectorService.CanTestCredentials,
                ServicePublicKey = connectorService.ServicePublicKey,
                PublicKey = connectorService.PublicKey,
                PrivateKey = connectorService.PrivateKey,
                ApiKey = connectorService.ApiKey,
                ApiKeyHeader = connectorService.ApiKeyHeader,
                IPCNamedPipe = connectorService.IPCNamedPipe,
                SupportsOutOfProcessManagement = connectorService.SupportsOutOfProcessManagement,
                SupportsDesignChannel = connectorService.SupportsDesignChannel
            };
        }
    }
}
