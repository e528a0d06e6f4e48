using Elberix.Connector.Shared.Execution;
using Db2i = Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas;

namespace Net48.Tests;

/// <summary>The DB2 for i runtime (071) given a request whose parameters hold a null value.</summary>
public class DatabaseRuntimeNullParameterTests
{
    [Fact]
    public async Task Db2iWorkerRunsAQueryWithANullParameter()
    {
        var file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "db.sqlite");
        File.WriteAllBytes(file, new byte[0]);
        var config = new Db2i.Model.Db2ISeriesConnectorConfiguration { HostName = "127.0.0.1", DatabaseName = file, Username = "qsecofr" };
        var response = await new Db2i.Execution.DatabaseExecutorWorker().ExecuteAsync(config, new ExecutionRequestMessage
        {
            ConnectorId = Guid.NewGuid(), CorrelationId = Guid.NewGuid(), FlowUser = "anna", TargetName = "rows",
            Parameters = "{\"name\": \"Anna\", \"note\": null}",
            OperationInformation = "<query xmlns=\"http://elberix.se/connector/database/1.0\"><code>SELECT id FROM (SELECT 'Anna' AS name, 7 AS id) WHERE name = :name{note}</code></query>"
        }, CancellationToken.None);
        Assert.Equal("{\"rows\":[{\"id\":7}]}", response.Response);
    }
}
