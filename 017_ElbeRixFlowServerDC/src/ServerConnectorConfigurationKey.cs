/*
 * Describes one configuration key offered by a connector service: its type, display name, whether
 * it is optional, allowed values as key-value pairs, sort order, default value and optional parent
 * key.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerConnectorConfigurationKey
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public Guid ConnectorService { get; set; }

        public string Type { get; set; }
        public string DisplayName { get; set; }
        public bool Optional { get; set; }
        public List<KeyValuePair<string, string>> AllowedValues { get; set; }
        public int Order { get; set; }
        public string DefaultValue { get; set; }
    }
}
