/*
 * Converts one connector element of the application XML to and from an object. Parse reads the
 * connector's name, assembly file, type name, the root element of its settings and its commands
 * keyed by name. It also reads the connector element's namespace declarations into two parallel
 * arrays of aliases and namespaces. ToXElement rebuilds the element from those values and declares
 * each stored namespace once on the connector element, removing repeated declarations below it.
 * ApplicationConfiguration calls Parse for each connector it reads and ToXElement when serializing
 * the whole application.
 */
namespace ElbeRix.Connector.Application
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// A class containing configuration for an individual connector.
    /// </summary>
    public class ConnectorConfiguration
    {
        public string Name { get; set; }

        public string AssemblyName { get; set; }

        public string FullyQualifiedClassName { get; set; }

        public XElement GlobalConfigurationEl { get; set; }

        public IDictionary<string, CommandConfiguration> Commands { get; set; }

        public XNamespace[] Namespaces { get; set; }

        public string[] NamespaceAliases { get; set; }

        public static ConnectorConfiguration Parse(XElement connectorEl)
        {
            if (connectorEl == null)
            {
                throw new ArgumentNullException("connectorEl");
            }

            var ns = ApplicationConfiguration.ConnectorApplicationNamespace;

            // Namespaces are default on the connector-element
            // but can be overridden in each command element uppon the connector-element
            var obsoleteAttrs = connectorEl.Attributes().Where(a => a.IsNamespaceDeclaration && (XNamespace)a.Value != ns).ToList();
            string[] nsaliases = null;
            XNamespace[] namespaces = null;
            if (obsoleteAttrs != null)
            {
                nsaliases = new string[obsoleteAttrs.Count];
                namespaces = new XNamespace[obsoleteAttrs.Count];
                // Both arrays come from the same list in the same order, so NamespaceAliases[i] is
                // the prefix of Namespaces[i]. For example, xmlns:db declaring urn:x gives the
                // pair db and urn:x, and a default xmlns declaration gets the alias xmlns.
                nsaliases = obsoleteAttrs.Select(a => a.Name.LocalName).ToArray();
                namespaces = obsoleteAttrs.Select(a => (XNamespace)a.Value).ToArray();
            }

            // Parse the command configurations;
            var commands = connectorEl.Element(ns + "commands").Elements(ns + "command")
                .Select(CommandConfiguration.Parse)
                .ToDictionary(c => c.Name, c => c);

            // Duplicate command names make ToDictionary throw ArgumentException above. The name,
            // assemblyName and typeName attributes and a settings element are required here, and
            // only the first child of settings is kept as the global configuration.
            return new ConnectorConfiguration
            {
                Name = connectorEl.Attribute("name").Value,
                AssemblyName = connectorEl.Attribute("assemblyName").Value,
                Namespaces = namespaces,
                NamespaceAliases = nsaliases,
                FullyQualifiedClassName = connectorEl.Attribute("typeName").Value,
                GlobalConfigurationEl = connectorEl.Element(ApplicationConfiguration.ConnectorApplicationNamespace + "settings").Elements().FirstOrDefault(),
                Commands = commands
            };
        }

        /// <summary>
        /// Returns an XElement serialization of this connector configuration.
        /// </summary>
        public XElement ToXElement()
        {
            var ns = ApplicationConfiguration.ConnectorApplicationNamespace;

            var connectorEl = new XElement(
                ns + "connector",
                new XAttribute("name", this.Name),
                new XAttribute("assemblyName", this.AssemblyName),
                new XAttribute("typeName", this.FullyQualifiedClassName));

            var commandsEl = new XElement(ns + "commands");
            // A null Commands writes an empty commands element.
            if (this.Commands != null)
            {
                foreach (var command in this.Commands.Values)
                {
                    commandsEl.Add(command.ToXElement());
                }
            }

            // settings is always written, empty when there is no global configuration, because
            // Parse reads the settings element unconditionally.
            connectorEl.Add(
                this.GlobalConfigurationEl != null ? 
                    new XElement(ns + "settings", this.GlobalConfigurationEl) :
                    new XElement(ns + "settings"),
                commandsEl);

            // Setup the default namespace
            if (this.GlobalConfigurationEl != null)
            {
                // The prefix is looked up from the settings root element's own in-scope
                // declarations and declared on the connector element.
                connectorEl.Add(new XAttribute(XNamespace.Xmlns + this.GlobalConfigurationEl.GetPrefixOfNamespace(this.GlobalConfigurationEl.Name.Namespace), this.GlobalConfigurationEl.Name.NamespaceName));
            }

            // Setup any specific namespace aliases.
            if (this.Namespaces != null)
            {
                for (var i = 0; i < this.Namespaces.Length; i++)
                {
                    // A null alias falls back to ns plus the index, such as ns2. A prefix already
                    // declared, for example by the settings prefix above, is not added twice.
                    var aliasName = XNamespace.Xmlns + (this.NamespaceAliases[i] ?? "ns" + i);
                    if (connectorEl.Attribute(aliasName) == null)
                    {
                        connectorEl.Add(new XAttribute(aliasName, this.Namespaces[i].NamespaceName));
                    }

                    // At this point we would like to remove all namespace occurences which are the same namespace name as the removed alias.
                    foreach (var attr in connectorEl.Descendants().SelectMany(d => d.Attributes().Where(a => a.IsNamespaceDeclaration && (XNamespace)a.Value == this.Namespaces[i])))
                    {
                        attr.Remove();
                    }
                }
            }

            return connectorEl;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
