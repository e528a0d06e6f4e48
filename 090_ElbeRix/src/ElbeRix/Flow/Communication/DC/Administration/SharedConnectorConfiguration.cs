/*
 * Describes one configured connector instance: its name, Species, optional connector service,
 * key/value configuration and client authentication settings. The constructor creates an empty
 * Configuration dictionary, while ClientAuthDefinition stays null until assigned, and ToString
 * returns Name for display.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorConfiguration
    {
        public Guid? Id { get; set; }

        public String Name { get; set; }

        [SharedFriendlyName("Type")]
        public String Species { get; set; }

        [SharedFriendlyName("Connector service")]
        public String ConnectorServiceName { get; set; }

        public Guid? ConnectorService { get; set; }

        public String Version { get; set; }

        public String Tags { get; set; }

        [SharedFriendlyName("Manage instance")]
        public bool OutOfProcessManagement { get; set; }

        /// <summary>
        /// True only when a service id is present and is not Guid.Empty; a null id and an empty id
        /// both count as having no connector service.
        /// </summary>
        public bool IsConnectorService => ConnectorService != null && ConnectorService != Guid.Empty;

        public bool RequiresAuthentication { get; set; }

        public Dictionary<String, String> Configuration { get; set; }

        public Dictionary<String, String> ClientAuthDefinition { get; set; }

        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }

        public SharedConnectorConfiguration()
        {
            Configuration = new Dictionary<string, string>();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
