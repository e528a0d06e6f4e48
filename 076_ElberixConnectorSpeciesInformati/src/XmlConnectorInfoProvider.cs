/*
 * Reads connector descriptions on first use from the native and custom documents, then runs the
 * combined list through the injected filter. The filtered list is cached and serves every later
 * query. Lookup by species ignores case, and the non-custom listing builds a fresh copy with one
 * synthetic custom entry added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Elberix.Connector.SpeciesInformation.XmlConfiguration
{
    public class XmlConnectorInfoProvider : IXmlConnectorInfoProvider
    {
        private List<XmlConnectorInfo> connectorInfos;
        /// <summary>
        /// The first access calls ReadConnectorInfos and stores its result. If the filter returns
        /// null, nothing is cached and every access reads both documents again.
        /// </summary>
        private IEnumerable<XmlConnectorInfo> ConnectorInfos => connectorInfos ?? (connectorInfos = ReadConnectorInfos());
        private IConnectorDocumentProvider ConnectorDocumentProvider { get; }
        private IXmlConnectorInfoFilter ConnectorInfoFilter { get; }

        public XmlConnectorInfoProvider(IConnectorDocumentProvider connectorDocumentProvider, IXmlConnectorInfoFilter connectorInfoFilter)
        {
            ConnectorDocumentProvider = connectorDocumentProvider;
            ConnectorInfoFilter = connectorInfoFilter;
        }

        public XmlConnectorInfo GetXmlConnectorInfoOrNull(string connectorSpecies)
        {
            // Returns the first match in list order, or null if none matches. A null
            // connectorSpecies never matches, because string.Equals returns false for a null
            // argument.
            return ConnectorInfos.FirstOrDefault(c => c.Species.Equals(connectorSpecies, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<XmlConnectorInfo> GetAllXmlConnectorsInfo()
        {
            // Hands out the cached list itself, not a copy.
            return ConnectorInfos;
        }
        public IEnumerable<XmlConnectorInfo> GetAllNoneCustomXmlConnectorsInfo()
        {
            // A new list is built on each call so the appended entry never reaches the cache.
            var connectorInfos = ConnectorInfos
                .Where(c => !c.IsCustom)
                .ToList();

            // The synthetic entry has no type or assembly names, only species, display name and
            // the custom flag.
            connectorInfos.Add(new XmlConnectorInfo
            {
                Species = XmlConnectorInfo.CUSTOM_CONNECTOR_SPECIES,
                DisplayName = XmlConnectorInfo.CUSTOM_CONNECTOR_SPECIES,
                IsCustom = true
            });

            return connectorInfos;
        }

        private List<XmlConnectorInfo> ReadConnectorInfos()
        {

            var nativeConnectorsDocument = ConnectorDocumentProvider.GetConnectorsDocument();
            // Root is null when a document has no root element. The native document is checked and
            // fails before the custom one is requested.
            if (nativeConnectorsDocument.Root == null)
                throw new Exception("Connector configuration is invalid.");
            var nativeConnectorInfos = nativeConnectorsDocument.Root.Elements().Select(e => XmlConnectorInfo.FromXElement(e, false));

            var customConnectorsDocument = ConnectorDocumentProvider.GetCustomConnectorsDocument();
            if (customConnectorsDocument.Root == null)
                throw new Exception("Custom connector configuration is invalid.");
            var customConnectorInfos = customConnectorsDocument.Root.Elements().Select(e => XmlConnectorInfo.FromXElement(e, true));

            // XmlConnectorInfo does not override Equals, and each element yields a new object, so
            // Union drops nothing here. It keeps native entries ahead of custom ones, and ToList
            // runs both Select queries.
            var allConnectorInfos = nativeConnectorInfos.Union(customConnectorInfos).ToList();
            return ConnectorInfoFilter.FilterConnectors(allConnectorInfos);
        }

    }
}
