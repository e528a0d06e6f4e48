using System.Xml.Linq;
using ElbeRix.Connector.Application;
using ElbeRix.Connector.Data;

namespace Workflow.Tests;

/// <summary>The connector SDK (070): a connector application's configuration and its record trinkets.</summary>
public class ConnectorSdkTests
{
    [Fact]
    public void AConfigurationWithAPrefixedSettingsNamespaceIsWrittenBackAndNamesTheNextCommand()
    {
        // The settings namespace is declared with a prefix on the connector element, not on the
        // root, so the round trip below has to carry the declaration along.
        var configuration = new ApplicationConfiguration(XElement.Parse(
            "<application xmlns='http://elberix.se/connectorApplication/1.0'><connectors>" +
            "<connector xmlns:s='urn:settings' name='db' assemblyName='Db' typeName='Db.Connector'>" +
            "<settings><s:connection>local</s:connection></settings><commands>" +
            "<command name='query1'><s:query>select 1</s:query></command>" +
            "<command name='queryAll'><s:query>select 2</s:query></command>" +
            "</commands></connector></connectors></application>"), "apps", "connectors");

        // With query1 and queryAll present, the next name for "query" is query2.
        Assert.Equal("query2", configuration.GetNextCommandName("query"));
        var written = configuration.ToXElement().ToString();
        // The prefix and its namespace survive writing back, so settings elements keep their s:
        // form.
        Assert.Contains("xmlns:s=\"urn:settings\"", written);
        Assert.Contains("<s:connection>local</s:connection>", written);
    }

    [Fact]
    public void AnEmptyRecordCanHoldAnotherEmptyRecord()
    {
        var record = new RecordTrinket();
        record.Add("first", new RecordTrinket());
        var other = new RecordTrinket();
        other["nested"] = new RecordTrinket();

        // A nested empty record counts as one entry, whether added with Add or through the
        // indexer.
        Assert.Equal(1, record.Count);
        Assert.Equal(1, other.Count);
    }
}
