using Elberix.Connector.Shared.Execution;
using Db2i = Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas;
using Welt = Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas;

namespace Net48.Tests;

/// <summary>
/// The net48 database runtimes' executor workers (071 DB2 for i, 072 WELTADOR 10) running a query
/// with a parameter on their driver stand-ins, each a SQLite file.
/// </summary>
public class DatabaseRuntimeTests
{
    private static ExecutionRequestMessage Query(string sql) => new ExecutionRequestMessage
    {
        ConnectorId = Guid.NewGuid(),
        CorrelationId = Guid.NewGuid(),
        FlowUser = "anna",
        Parameters = "{\"name\": \"Anna\"}",
        TargetName = "rows",
        OperationInformation = $"<query xmlns=\"http://elberix.se/connector/database/1.0\"><code>{sql}</code></query>"
    };

    private const string Sql = "SELECT id FROM (SELECT 'Anna' AS name, 7 AS id UNION SELECT 'Bo', 8) WHERE name = :name";

    private static string NewFile() => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "db.sqlite");

    [Fact]
    public async Task WeltadorWorkerRunsAQueryOnAPooledConnection()
    {
        var config = new Welt.Model.WELTADOR10DatabaseConnectorConfiguration { Name = "erp", Instance = NewFile(), Username = "ifsapp", Password = "secret" };
        var response = await new Welt.Execution.DatabaseExecutorWorker().ExecuteAsync(config, Query(Sql), CancellationToken.None);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", response.Response);
    }

    [Fact]
    public async Task Db2iWorkerRunsAQuery()
    {
        var file = NewFile();
        File.WriteAllBytes(file, new byte[0]); // an empty SQLite database plays the DB2 for i database
        var config = new Db2i.Model.Db2ISeriesConnectorConfiguration { HostName = "127.0.0.1", DatabaseName = file, Username = "qsecofr" };
        var response = await new Db2i.Execution.DatabaseExecutorWorker().ExecuteAsync(config, Query(Sql), CancellationToken.None);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", response.Response);
    }
}
