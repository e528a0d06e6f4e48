/*
 * Gives XmlConnectorInfoProvider a fixed connector document and a custom one, from one class that
 * also passes the list through unfiltered. The tests check lookup by species, the attributes read
 * into each entry, the custom flag, and the listing in which custom entries are folded into one
 * generic entry.
 */
using System.Xml.Linq;
using Elberix.Connector.SpeciesInformation.XmlConfiguration;

namespace Framework.Tests;

public class SpeciesInformationTests
{
    private class Documents : IConnectorDocumentProvider, IXmlConnectorInfoFilter
    {
        public XDocument GetConnectorsDocument() => XDocument.Parse(
            "<connectors><connector species=\"Sql\" displayName=\"SQL Server\" type=\"A.SqlConnector\" assemblyname=\"A\" uitype=\"A.SqlUI\" uiassemblyname=\"A.UI\" /></connectors>");

        public XDocument GetCustomConnectorsDocument() => XDocument.Parse(
            "<connectors><connector species=\"Shop\" type=\"B.Shop\" assemblyname=\"B\" /></connectors>");

        public List<XmlConnectorInfo> FilterConnectors(List<XmlConnectorInfo> connectorInfos) => connectorInfos;
    }

    [Fact]
    public void ReadsConnectorCatalogue()
    {
        var provider = new XmlConnectorInfoProvider(new Documents(), new Documents());

        // The lookup 'sql' finds the entry written as 'Sql', so species matching ignores case
        // here; an unknown species gives null.
        var sql = provider.GetXmlConnectorInfoOrNull("sql");
        Assert.Equal(("SQL Server", "A.SqlConnector", "A", "A.SqlUI", "A.UI", false),
            (sql.DisplayName, sql.TypeName, sql.AssemblyName, sql.UiTypeName, sql.UiAssemblyName, sql.IsCustom));
        Assert.True(provider.GetXmlConnectorInfoOrNull("Shop").IsCustom);
        Assert.Null(provider.GetXmlConnectorInfoOrNull("None"));
    }

    [Fact]
    public void NonCustomListingReplacesCustomEntriesWithOneGenericEntry()
    {
        var provider = new XmlConnectorInfoProvider(new Documents(), new Documents());

        // 'Shop' is replaced by a single CUSTOM_CONNECTOR_SPECIES entry, while the full listing
        // still returns both real entries.
        Assert.Equal(new[] { "Sql", XmlConnectorInfo.CUSTOM_CONNECTOR_SPECIES },
            provider.GetAllNoneCustomXmlConnectorsInfo().Select(c => c.Species));
        Assert.Equal(2, provider.GetAllXmlConnectorsInfo().Count());
    }
}
