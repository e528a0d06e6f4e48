/*
 * Runs the database executor workers of two runtimes, DB2iSeries and WELTADOR10, on SQLite files
 * and compares the JSON they return. The queries and the script bind named parameters from a JSON
 * object, including a null value and a braced value that contains a quote. Request builds the
 * execution message and Query wraps SQL in the query element of the connector's XML namespace.
 * Each configuration gets a fresh file in its own temp folder, so no two tests share a database.
 */
using Elberix.Connector.Shared.Execution;
using Db2i = Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas;
using Welt = Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas;

namespace Net48.Tests;

/// <summary>
/// The net48 database runtimes' executor workers (071 DB2 for i, 072 WELTADOR 10) running a query
/// with a parameter (also a null one) on their driver stand-ins, each a SQLite file.
/// </summary>
public class DatabaseRuntimeTests
{
    /// <summary>
    /// Fresh connector and correlation ids on each call; TargetName "rows" becomes the key of the
    /// result array in the JSON response.
    /// </summary>
    private static ExecutionRequestMessage Request(string parameters, string operation) => new ExecutionRequestMessage
    {
        ConnectorId = Guid.NewGuid(),
        CorrelationId = Guid.NewGuid(),
        FlowUser = "anna",
        Parameters = parameters,
        TargetName = "rows",
        OperationInformation = operation
    };

    /// <summary>
    /// Parameters default to name = Anna, which matches one row of Sql.
    /// </summary>
    private static ExecutionRequestMessage Query(string sql, string parameters = "{\"name\": \"Anna\"}") =>
        Request(parameters, $"<query xmlns=\"http://elberix.se/connector/database/1.0\"><code>{sql}</code></query>");

    /// <summary>
    /// The inner union yields the rows (Anna, 7) and (Bo, 8); filtering on :name = Anna leaves only
    /// id 7.
    /// </summary>
    private const string Sql = "SELECT id FROM (SELECT 'Anna' AS name, 7 AS id UNION SELECT 'Bo', 8) WHERE name = :name";

    /// <summary>
    /// Only the folder is created here, under a new Guid, and the returned path names a file inside
    /// it.
    /// </summary>
    private static string NewFile() => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "db.sqlite");

    private static Welt.Model.WELTADOR10DatabaseConnectorConfiguration Weltador() =>
        new Welt.Model.WELTADOR10DatabaseConnectorConfiguration { Name = "erp", Instance = NewFile(), Username = "ifsapp", Password = "secret" };

    private static Db2i.Model.Db2ISeriesConnectorConfiguration Db2iSeries()
    {
        var file = NewFile();
        File.WriteAllBytes(file, new byte[0]); // an empty SQLite database plays the DB2 for i database
        return new Db2i.Model.Db2ISeriesConnectorConfiguration { HostName = "127.0.0.1", DatabaseName = file, Username = "qsecofr" };
    }

    [Fact]
    public async Task WeltadorWorkerRunsAQueryOnAPooledConnection()
    {
        // Expects exactly one row, serialized as {"rows":[{"id":7}]}.
        var response = await new Welt.Execution.DatabaseExecutorWorker().ExecuteAsync(Weltador(), Query(Sql), CancellationToken.None);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", response.Response);
    }

    [Fact]
    public async Task WeltadorWorkerRunsAScriptOnAnIteratorRowWithANullValue()
    {
        // The iterator attribute names the people array, and its one row's null name is bound to
        // :name; only the absence of a failure is checked.
        var response = await new Welt.Execution.DatabaseExecutorWorker().ExecuteAsync(Weltador(), Request("{\"people\": [{\"name\": null}]}",
            "<script iterator=\"people\" xmlns=\"http://elberix.se/connector/database/1.0\"><code>SELECT :name</code></script>"), CancellationToken.None);
        Assert.False(response.HasFailed);
    }

    [Fact]
    public async Task Db2iWorkerRunsAQuery()
    {
        var response = await new Db2i.Execution.DatabaseExecutorWorker().ExecuteAsync(Db2iSeries(), Query(Sql), CancellationToken.None);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", response.Response);
    }

    [Fact]
    public async Task WorkersBindABracedValueWithAQuote()
    {
        // '{name}' is filled with Dee's, and the comparison must still match the literal 'Dee''s',
        // so the quote in the value must not end the string.
        var sql = "SELECT id FROM (SELECT 'Dee''s' AS name, 7 AS id) WHERE name = '{name}'";
        Assert.Equal("{\"rows\":[{\"id\":7}]}", (await new Db2i.Execution.DatabaseExecutorWorker().ExecuteAsync(Db2iSeries(), Query(sql, "{\"name\": \"Dee's\"}"), CancellationToken.None)).Response);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", (await new Welt.Execution.DatabaseExecutorWorker().ExecuteAsync(Weltador(), Query(sql, "{\"name\": \"Dee's\"}"), CancellationToken.None)).Response);
    }

    [Fact]
    public async Task Db2iWorkerRunsAQueryWithANullParameter()
    {
        // With note null, the query must still return id 7, so {note} must leave the comparison on
        // :name intact.
        var response = await new Db2i.Execution.DatabaseExecutorWorker().ExecuteAsync(Db2iSeries(),
            Query("SELECT id FROM (SELECT 'Anna' AS name, 7 AS id) WHERE name = :name{note}", "{\"name\": \"Anna\", \"note\": null}"), CancellationToken.None);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", response.Response);
    }
}
