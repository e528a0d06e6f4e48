/*
 * Holds the parsed connector application as two lookups: connectors by name, and the connector
 * name for each command. Both are filled only through AddConnectorConfiguration, which the
 * constructor reaches via Parse. ApplicationExecutor uses these lookups, the folder paths and the
 * connector cache stored here to resolve a command name to its connector and command settings.
 * ToXElement rebuilds the application XML from the stored connectors and merges each connector's
 * namespace declarations onto the root element. GetNextCommandName proposes a numbered command
 * name based on the commands currently registered.
 */
namespace ElbeRix.Connector.Application
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    /// <summary>
    /// Contains a configuration for an entire connector application
    /// </summary>
    public class ApplicationConfiguration
    {
        public ApplicationConfiguration(XElement configurationRootEl, string applicationsFolderPath, string connectorsFolderPath, IApplicationCache cache = null)
        {
            this.ConnectorsFolderPath = connectorsFolderPath;
            this.ApplicationsFolderPath = applicationsFolderPath;
            // Without a supplied cache, each configuration gets its own DictionaryCache, so loaded
            // connectors are shared only by executors built on this same instance.
            this.Cache = cache ?? new DictionaryCache();
            this.ConnectorIdByCommandId = new Dictionary<string, string>();
            this.ConnectorById = new Dictionary<string, ConnectorConfiguration>();

            // Parsing must run last, because AddConnectorConfiguration writes into both
            // dictionaries created above.
            Parse(configurationRootEl);
        }

        public static XNamespace ConnectorApplicationNamespace
        {
            get
            {
                return "http://elberix.se/connectorApplication/1.0";
            }
        }

        public string ConnectorsFolderPath { get; set; }

        public string ApplicationsFolderPath { get; set; }

        public IApplicationCache Cache { get; set; }

        public IEnumerable<string> AllCommands
        {
            get
            {
                return this.ConnectorIdByCommandId.Keys;
            }
        }

        public IEnumerable<ConnectorConfiguration> AllConnectors
        {
            get
            {
                return this.ConnectorById.Values;
            }
        }

        private Dictionary<string, string> ConnectorIdByCommandId { get; set; }

        private Dictionary<string, ConnectorConfiguration> ConnectorById { get; set; }

        public bool ContainsCommand(string commandName)
        {
            return this.ConnectorIdByCommandId.ContainsKey(commandName);
        }

        internal CommandConfiguration GetCommandConfiguration(string commandName)
        {
            var connectorConfig = GetConnectorConfigurationForCommand(commandName);

            // Both lookups throw KeyNotFoundException for an unknown command before this indexer
            // is reached.
            return connectorConfig.Commands[commandName];
        }

        internal ConnectorConfiguration GetConnectorConfigurationForCommand(string commandName)
        {
            if (this.ConnectorIdByCommandId.ContainsKey(commandName))
            {
                var connectorId = this.ConnectorIdByCommandId[commandName];
                return GetConnectorConfiguration(connectorId);
            }

            throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Cannot find command named '{0}'", commandName));
        }

        internal ConnectorConfiguration GetConnectorConfiguration(string connectorName)
        {
            if (this.ConnectorById.ContainsKey(connectorName))
            {
                return this.ConnectorById[connectorName];
            }

            throw new KeyNotFoundException(string.Format("Cannot find connector named '{0}'", connectorName));
        }

        public void AddConnectorConfiguration(ConnectorConfiguration config)
        {
            // Dictionary.Add throws ArgumentException for a connector name already present, and
            // for a command name already registered by any connector, so command names stay unique
            // across the whole application.
            this.ConnectorById.Add(config.Name, config);
            foreach (var command in config.Commands.Values)
            {
                this.ConnectorIdByCommandId.Add(command.Name, config.Name);
            }
        }

        /// <summary>
        /// Returns an XElement serialization of the application configuration.
        /// </summary>
        public XElement ToXElement()
        {
            var ns = ConnectorApplicationNamespace;

            var applicationsEl = new XElement(ns + "application");
            var connectorsEl = new XElement(ns + "connectors");
            foreach (var connectorEl in this.ConnectorById.Values.Select(c => c.ToXElement()))
            {
                // Namespace declarations are moved from each connector element up to the root. A
                // prefix not yet on the root is copied as is. One already declared there for the
                // same namespace is only dropped from the connector. One declared there for a
                // different namespace is re-added with a numeric postfix.
                foreach (var prefix in connectorEl.Attributes().Where(a => a.IsNamespaceDeclaration && (XNamespace)a.Name.NamespaceName != ns))
                {
                    var matchNs = new Regex(string.Format("^{0}(\\d*)$", prefix.Name.LocalName));
                    var definedNs = applicationsEl.Attributes().SingleOrDefault(a => a.IsNamespaceDeclaration && a.Name.LocalName == prefix.Name.LocalName);
                    if (definedNs == null)
                    {
                        applicationsEl.Add(prefix);
                    }
                    else if (definedNs.Value != prefix.Value)
                    {                        
                        var maybeConflictingPrefixes = applicationsEl.Attributes().Where(a => a.IsNamespaceDeclaration && matchNs.IsMatch(a.Name.LocalName));
                        // The postfix is one more than the highest number among root prefixes that
                        // match the prefix followed by digits, where the bare prefix counts as 0.
                        // For example, with xmlns:ns and xmlns:ns2 on the root and a connector
                        // declaring ns for another namespace, the new declaration is xmlns:ns3.
                        var nextPostfix = maybeConflictingPrefixes.Max(a => matchNs.Match(a.Name.LocalName).Groups[1].Value.Length == 0 ? 0 : int.Parse(matchNs.Match(a.Name.LocalName).Groups[1].Value)) + 1;
                        applicationsEl.Add(new XAttribute(XNamespace.Xmlns + (prefix.Name.LocalName + nextPostfix), prefix.Value));
                    }

                    // Removing the declaration leaves the connector's element and attribute names
                    // unchanged, since LINQ to XML names carry the namespace itself rather than
                    // its prefix.
                    connectorEl.Attribute(prefix.Name).Remove();
                }

                connectorsEl.Add(connectorEl);
            }

            applicationsEl.Add(connectorsEl);

            return applicationsEl;
        }

        /// <summary>
        /// Parses a ConnectorApplication configuration xml
        /// </summary>
        private void Parse(XElement configurationRootEl)
        {
            var ns = ConnectorApplicationNamespace;

            // Expects a connectors child in the application namespace; when it holds no connector
            // elements, nothing is registered and both lookups stay empty.
            if (configurationRootEl.Element(ns + "connectors").Elements(ns + "connector").Any())
            {
                foreach (var c in configurationRootEl.Element(ns + "connectors").Elements(ns + "connector").Select(ConnectorConfiguration.Parse))
                {
                    this.AddConnectorConfiguration(c);
                }
            }
        }

        /// <summary>
        /// Returns the next structurally valid command name for connectors
        /// </summary>
        public string GetNextCommandName(string commandString)
        {
            int i = 1;
            var existing = this.AllConnectors.SelectMany(c => c.Commands).ToList();

            // If no command name starts with the prefix, i stays 1, giving for example cmd1. A key
            // equal to the prefix itself gives null and is ignored by Max; if every matching key
            // is ignored, the result falls back to the prefix plus 1.
            if (existing.Any(c => c.Value.Name.StartsWith(commandString)))
            {
                // Matching keys that do not end in an integer after the prefix are skipped.
                // For example, with "cmd1" and "cmd3" present, GetNextCommandName("cmd") returns
                // "cmd4".
                i = (existing.Where(c => c.Key.StartsWith(commandString)).Select(c => int.TryParse(c.Key.Substring(commandString.Length), out var parsed) ? parsed : (int?)null).Max() ?? 0) + 1;
            }

            return commandString + i;
        }
    }
}
