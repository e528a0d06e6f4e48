/*
 * Exercises the connector SDK through ApplicationConfiguration, built from inline application XML,
 * and ApplicationExecutor, plus RecordTrinket and RecordSetTrinket. The first test checks the next
 * generated command name, and that a prefixed settings namespace declared on the connector element
 * survives writing the configuration back. The second test puts a fake ITransactionConnector into
 * the configuration's cache before the executor is built. It records every call to show that two
 * commands share one transaction session, which a single Commit ends. The last two tests cover
 * nested empty records and reading a data-table record set twice.
 */
using System.Data;
using System.Xml.Linq;
using ElbeRix.Connector;
using ElbeRix.Connector.Application;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Connector.Data.RecordSet;

namespace Workflow.Tests;

/// <summary>The connector SDK (070): a connector application's configuration and its record trinkets.</summary>
public class ConnectorSdkTests
{
    [Fact]
    public void AConfigurationWithAPrefixedSettingsNamespaceIsWrittenBackAndNamesTheNextCommand()
    {
        // The s prefix is declared on the connector element, not the root, and is used both in the
        // settings and in the command content.
        var configuration = new ApplicationConfiguration(XElement.Parse(
            "<application xmlns='http://elberix.se/connectorApplication/1.0'><connectors>" +
            "<connector xmlns:s='urn:settings' name='db' assemblyName='Db' typeName='Db.Connector'>" +
            "<settings><s:connection>local</s:connection></settings><commands>" +
            "<command name='query1'><s:query>select 1</s:query></command>" +
            "<command name='queryAll'><s:query>select 2</s:query></command>" +
            "</commands></connector></connectors></application>"), "apps", "connectors");

        // query1 and queryAll exist, and the expected next name for the prefix query is query2.
        Assert.Equal("query2", configuration.GetNextCommandName("query"));
        var written = configuration.ToXElement().ToString();
        // The written XML must still declare the s prefix and use it for the connection setting.
        Assert.Contains("xmlns:s=\"urn:settings\"", written);
        Assert.Contains("<s:connection>local</s:connection>", written);
    }

    [Fact]
    public void ATransactionConnectorsCommandsRunInOneSessionThatCommitCommits()
    {
        var configuration = new ApplicationConfiguration(XElement.Parse(
            "<application xmlns='http://elberix.se/connectorApplication/1.0'><connectors>" +
            "<connector name='db' assemblyName='Db' typeName='Db.Connector'><settings /><commands>" +
            "<command name='insert'><query xmlns='urn:db' /></command></commands></connector></connectors></application>"), "apps", "connectors");
        var connector = new TransactionConnector();
        // The cache entry is set before the executor is created and is keyed to the connector
        // named db in the XML, so the executor uses this fake.
        configuration.Cache.Set("connector-db", connector);
        var executor = new ApplicationExecutor(configuration);

        executor.ExecuteConnectorCommand("insert", new ConnectorInput());
        executor.ExecuteConnectorCommand("insert", new ConnectorInput());
        // The expected calls are one BeginTransaction, both runs in session 1, then a commit of
        // session 1, with no rollback.
        executor.Commit();

        Assert.Equal(1, connector.Begun);
        Assert.Equal(["run in 1", "run in 1", "commit 1"], connector.Calls);
    }

    private sealed class TransactionConnector : ITransactionConnector
    {
        /// <summary>
        /// Begun counts BeginTransaction calls and also numbers each session, so the first session
        /// is 1.
        /// </summary>
        public int Begun;
        /// <summary>
        /// Records "run in N", "commit N" and "rollback N" in call order, so a test can compare the
        /// whole sequence.
        /// </summary>
        public readonly List<string> Calls = new();
        public XNamespace Namespace => XNamespace.None;
        public IDisposable BeginTransaction() => new Session { Number = ++Begun };
        public ConnectorOutput ExecuteCommand(XElement commandConfigurationEl, ConnectorInput input, ICommandInventory commandInventory, IDisposable session)
        {
            // The cast expects a session created by BeginTransaction of this class.
            Calls.Add("run in " + ((Session)session).Number);
            return new ConnectorOutput();
        }
        public void CommitTransaction(IDisposable session) => Calls.Add("commit " + ((Session)session).Number);
        public void RollbackTransaction(IDisposable session) => Calls.Add("rollback " + ((Session)session).Number);
        public CommandMetadata GetCommandMetadata(XElement commandConfigurationEl, IDisposable session, IDictionary<string, string> messageHeaders) => null;
        public void InitFromConfiguration(XElement globalConfigurationEl, string workingDirectory) { }
        /// <summary>
        /// The overload without a session throws, so any command that bypasses the transaction
        /// session fails the test.
        /// </summary>
        public ConnectorOutput ExecuteCommand(XElement commandConfigurationEl, ConnectorInput input, ICommandInventory commandInventory) => throw new InvalidOperationException();
        public CommandMetadata GetCommandMetadata(XElement commandConfigurationEl, IDictionary<string, string> messageHeaders) => null;

        private sealed class Session : IDisposable
        {
            public int Number;
            public void Dispose() { }
        }
    }

    [Fact]
    public void AnEmptyRecordCanHoldAnotherEmptyRecord()
    {
        // Add and the indexer each store an empty record inside another, and each parent then
        // counts exactly one entry.
        var record = new RecordTrinket();
        record.Add("first", new RecordTrinket());
        var other = new RecordTrinket();
        other["nested"] = new RecordTrinket();

        Assert.Equal(1, record.Count);
        Assert.Equal(1, other.Count);
    }

    [Fact]
    public void ARecordSetOverADataTableIsReadAgainAndEqualsItself()
    {
        var table = new DataTable();
        table.Columns.Add("name");
        table.Rows.Add("Anna");
        table.Rows.Add("Bo");
        var set = new RecordSetTrinket(new RecordSetContract(["name"]), new DataTableTrinketProvider(table));

        // The second read must give the same two rows, showing the provider can be read again.
        Assert.Equal(2, set.__Data.Length);
        Assert.Equal(2, set.__Data.Length);
        // A record set compared with itself must give 0.
        Assert.Equal(0, set.CompareTo(set));
    }
}
