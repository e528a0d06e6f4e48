using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Connectors are looked up by name, optionally narrowed by Guid.
    /// </summary>
    public interface IConnectorSource
    {
        List<ServerConnector> GetConnectors();

        /// <summary>
        /// This will create new <see cref="ServerConnector"/> if it doesn't already exists or it will update existing one.
        /// <see cref="ServerConnector"/> that will be updated is based on <see cref="ServerConnector.Name"/> and <see cref="ServerConnector.ServerConnectorIdentifier"/>.
        /// If there is <see cref="ServerConnector"/> with the same name and id, everything in target (database) entry will be overwritten with passed in parameter.
        /// I.E. all the connector services of the existing connector will be replaced with the connector services from the <paramref name="connector"/>.
        /// </summary>
        void StoreOrUpdateConnector(ServerConnector connector);

        /// <summary>
        /// Gets connector.
        /// </summary>
        /// <param name="name">Name of connector to look for. This must be single name for connector. I.E. Name is unique for connector.</param>
        /// <param name="id">Guid of the connector</param>
        /// <exception cref="ArgumentException">If <paramref name="name"/> consists of only whitespaces or it is null string.</exception>
        /// <returns>Returns null if connector with passed <paramref name="name"/> doesn't exists or the connector itself.</returns>
        ServerConnector GetConnectorOrNull(string name, Guid? id = null);

        /// <summary>
        /// Deletes connector with the passed parameter.
        /// </summary>
        void DeleteConnector(string name, Guid? id = null);

        List<SharedConnectorConfiguration> GetConnectorConfigurations();

        void SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration);

        List<ServerConnectorService> GetConnectorServices();
        
        /// <summary>
        /// Returns connectors whose authentication status has not been determined.
        /// </summary>
        List<ServerConnector> GetConnectorsWithUnknownAuthenticationStatus();

        void StoreOrUpdateConnectorService(ServerConnectorService connectorService);

        /// <summary>
        /// Returns null when no service has this id.
        /// </summary>
        ServerConnectorService GetConnectorServiceOrNull(Guid id);

        void DeleteConnectorService(Guid id);

        List<ServerConnectorConfigurationKey> GetConnectorConfigurationKeys(Guid id);

        void StoreOrUpdateConfigurationKeys(List<ServerConnectorConfigurationKey> configurationKeys);

        /// <summary>
        /// Removes every configuration key of the given connector service.
        /// </summary>
        void DeleteConfigurationKeys(Guid connectorService);

        void UpdateConnectorService(ServerConnectorService connectorService);
    }
    
}
