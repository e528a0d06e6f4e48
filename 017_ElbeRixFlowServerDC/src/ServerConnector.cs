/*
 * Holds one configured connector: its name, description, species and key-value configuration. It
 * also holds optional links to an id, a connector service and client authentication settings. Only
 * the name is fixed once constructed, and every other property can be replaced.
 */
using ElbeRix.Flow.Communication.DC;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerConnector
    {
        public ServerConnector(string name, string description, string species, IDictionary<string, string> configuration)
        {
            Name = name;
            Description = description;
            Species = species;
            Configuration = configuration;
        }

        public Guid? Id { get; set; }
        public string Name { get; private set; }
        public string Description { get; set; }
        public string Species { get; set; }
        public IDictionary<string, string> Configuration { get; set; }
        public Guid? ConnectorService { get; set; }
        public string Version { get; set; }

        public string Tags { get; set; }

        public bool IsConnectorService
        {
            get
            {
                // A null service id and Guid.Empty both mean the connector is not bound to a
                // connector service.
                return ConnectorService != null && ConnectorService != Guid.Empty;
            }
        }

        public bool? RequiresAuthentication { get; set; }
        public IDictionary<string, string> ClientAuthDefinition { get; set; }
        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }

        public IReadOnlyDictionary<string, string> DecryptedConfiguration { get; set; }
    }
}
