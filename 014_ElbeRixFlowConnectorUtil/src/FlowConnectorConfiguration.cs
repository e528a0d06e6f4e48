/*
 * Holds one connector's identity (name, instance name, assembly, class, version) and its string
 * settings, and converts them to and from a "connector" XML element. Both constructors pass their
 * values to Initialize, which rejects null identity fields. The XML constructor first checks that
 * each required child element is present. AsXElement encrypts setting values with a shared secret
 * from Crypto, and the XML constructor decrypts them when reading back. Settings with empty values
 * are dropped in both directions, so a round trip loses them. FromXml repeats the XML
 * constructor's parsing but is marked obsolete as an error, so calls to it do not compile.
 */
using ElbeRix.Common;
using ElbeRix.Cryptography;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Util
{
    public class FlowConnectorConfiguration
    {
        /// <summary>
        /// Name of the root element, used both when reading and when writing.
        /// </summary>
        public const string ELEMENT_NAME = "connector";
        public FlowConnectorConfiguration(string connectorName, string connectorInstanceName, string assemblyName, string className, Version connectorVersion,
            IReadOnlyDictionary<string, string> settings)
        {
            Initialize(connectorName, connectorInstanceName, assemblyName, className, connectorVersion, settings);
        }

        /// <summary>
        /// Builds a configuration from an element in the shape AsXElement writes. An element with a
        /// "configuration" child is refused before any other check. Each required child only has to
        /// exist, and its text may be empty. The exception is connectorVersion, whose text goes to
        /// Version.Parse and throws there if it is malformed.
        /// </summary>
        internal FlowConnectorConfiguration(XElement el)
        {
            if (el == null)
                throw new ArgumentNullException("el");

            if (el.Name.LocalName != ELEMENT_NAME)
                throw new ArgumentException(string.Format("Expected a '{0}' element, found a '{0}' element", ELEMENT_NAME, el.Name.LocalName));

            if (el.Element("configuration") != null)
                throw new ArgumentException("Old configuration format, can not load it.");

            var connectorNameEl = el.Element("connectorName");

            if (connectorNameEl == null)
                throw new ArgumentException("Configuration requires a 'connectorName' element.");

            var connectorInstanceNameEl = el.Element("connectorInstanceName");

            if (connectorInstanceNameEl == null)
                throw new ArgumentException("Configuration requires a 'connectorInstanceName' element.");

            var assemblyNameEl = el.Element("assemblyName");

            if (assemblyNameEl == null)
                throw new ArgumentException("Configuration requires a 'assemblyName' element.");

            var classNameEl = el.Element("className");

            if (classNameEl == null)
                throw new ArgumentException("Configuration requires a 'className' element.");

            var versionEl = el.Element("connectorVersion");

            if (versionEl == null)
                throw new ArgumentException("Configuration requires a 'version' element.");

            var settingsEl = el.Element("settings");

            if (settingsEl == null)
                throw new ArgumentException("Configuration requires a 'settings' element.");

            // Settings are read from the "setting" children, and those with empty text are
            // skipped. The "name" attribute becomes the key, and a repeated name makes
            // ToDictionary throw. Each value is passed to the decrypt call with the shared secret.
            // When that call returns null, the raw text is kept, so a value stored unencrypted
            // still loads.
            Initialize(connectorNameEl.Value
                , connectorInstanceNameEl.Value
                , assemblyNameEl.Value
                , classNameEl.Value
                , Version.Parse(versionEl.Value)
                , new ReadOnlyDictionary<string, string>(settingsEl
                .Elements("setting")
                .Where(kvp => !string.IsNullOrEmpty(kvp.Value))
                .ToDictionary(settingEl => settingEl.Attribute("name").Value, settingEl => Crypto.DecryptStringAESOrNull(settingEl.Value, Crypto.GetSharedSecret(Crypto.SharedSecret.FlowConnectorConfiguration)) ?? settingEl.Value)));
        }

        /// <summary>
        /// Shared by both constructors. Settings is not checked, so a null dictionary is stored as
        /// given.
        /// </summary>
        private void Initialize(string connectorName, string connectorInstanceName, string assemblyName, string className, Version connectorVersion, IReadOnlyDictionary<string, string> settings)
        {
            if (connectorName == null)
                throw new ArgumentNullException("connectorName");
            if (connectorInstanceName == null)
                throw new ArgumentNullException("connectorInstanceName");
            if (assemblyName == null)
                throw new ArgumentNullException("assemblyName");
            if (className == null)
                throw new ArgumentNullException("className");
            if (connectorVersion == null)
                throw new ArgumentNullException("connectorVersion");

            ConnectorName = connectorName;
            ConnectorInstanceName = connectorInstanceName;
            ConnectorVersion = connectorVersion;
            Settings = settings;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string ConnectorName { get; private set; }

        public string ConnectorInstanceName { get; private set; }

        /// <summary>
        /// Unlike the other properties, AssemblyName and ClassName can be reassigned after
        /// construction.
        /// </summary>
        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public Version ConnectorVersion { get; private set; }

        public IReadOnlyDictionary<string, string> Settings { get; private set; }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call site fails to compile. The
        /// constructor taking an XElement does the same parsing.
        /// </summary>
        [Obsolete("Use constructor instead", true)]
        internal static FlowConnectorConfiguration FromXml(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (element.Name.LocalName != ELEMENT_NAME)
                throw new ArgumentException(string.Format("Expected a '{0}' element, found a '{0}' element", ELEMENT_NAME, element.Name.LocalName));

            if (element.Element("configuration") != null)
                throw new ArgumentException("Old configuration format, can not load it.");

            var connectorNameEl = element.Element("connectorName");

            if (connectorNameEl == null)
                throw new ArgumentException("Configuration requires a 'connectorName' element.");

            var connectorInstanceNameEl = element.Element("connectorInstanceName");

            if (connectorInstanceNameEl == null)
                throw new ArgumentException("Configuration requires a 'connectorInstanceName' element.");

            var assemblyNameEl = element.Element("assemblyName");

            if (assemblyNameEl == null)
                throw new ArgumentException("Configuration requires a 'assemblyName' element.");

            var classNameEl = element.Element("className");

            if (classNameEl == null)
                throw new ArgumentException("Configuration requires a 'className' element.");

            var versionEl = element.Element("connectorVersion");

            if (versionEl == null)
                throw new ArgumentException("Configuration requires a 'version' element.");

            var settingsEl = element.Element("settings");

            if (settingsEl == null)
                throw new ArgumentException("Configuration requires a 'settings' element.");

            return new FlowConnectorConfiguration(connectorNameEl.Value
                , connectorInstanceNameEl.Value
                , assemblyNameEl.Value
                , classNameEl.Value
                , Version.Parse(versionEl.Value)
                , new ReadOnlyDictionary<string, string>(settingsEl
                .Elements("setting")
                .Where(kvp => !string.IsNullOrEmpty(kvp.Value))
                .ToDictionary(el => el.Attribute("name").Value, el => Crypto.DecryptStringAESOrNull(el.Value, Crypto.GetSharedSecret(Crypto.SharedSecret.FlowConnectorConfiguration)) ?? el.Value)));
        }

        /// <summary>
        /// Writes the element that the XML constructor reads. A new element is built on each get,
        /// and each non-empty setting value is encrypted again with the shared secret. Empty values
        /// are left out, so they do not come back after a round trip.
        /// </summary>
        internal XElement AsXElement
        {
            get
            {
                return new XElement(ELEMENT_NAME, new XElement("connectorName", ConnectorName),
                    new XElement("connectorInstanceName", ConnectorInstanceName),
                    new XElement("assemblyName", AssemblyName),
                    new XElement("className", ClassName),
                    new XElement("connectorVersion", ConnectorVersion.ToString()),
                    new XElement("settings", Settings.Where(kvp=>!string.IsNullOrEmpty(kvp.Value)).Select(kvp => new XElement("setting", new XAttribute("name", kvp.Key), Crypto.EncryptStringAES(kvp.Value, Crypto.GetSharedSecret(Crypto.SharedSecret.FlowConnectorConfiguration))))));
            }
        }

        /// <summary>
        /// Shows the instance name alone, not the connector name or version.
        /// </summary>
        public override string ToString()
        {
            return ConnectorInstanceName;
        }

        /// <summary>
        /// Passes the argument to EqualsNoCase on ConnectorName. ContainConnectorInstanceName does
        /// the same with the instance name.
        /// </summary>
        public bool ContainConnectorName(string connectorName)
        {
            return ConnectorName.EqualsNoCase(connectorName);
        }

        public bool ContainConnectorInstanceName(string connectorInstanceName)
        {
            return ConnectorInstanceName.EqualsNoCase(connectorInstanceName);
        }
    }
}
