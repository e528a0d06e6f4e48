using Elberix.Connector.Shared.Execution;
using Welt = Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas;

namespace Net48.Tests;

/// <summary>The WELTADOR 10 runtime (072) given a script whose iterator row holds a null value.</summary>
public class DatabaseRuntimeWeltadorTests
{
    [Fact]
    public async Task AScriptRunsAnIteratorRowWithANullValue()
    {
        var config = new Welt.Model.WELTADOR10DatabaseConnectorConfiguration { Name = "erp", Instance = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "db.sqlite"), Username = "ifsapp", Password = "secret" };
        var response = await new Welt.Execution.DatabaseExecutorWorker().ExecuteAsync(config, new ExecutionRequestMessage
        {
            ConnectorId = Guid.NewGuid(), CorrelationId = Guid.NewGuid(), FlowUser = "anna", TargetName = "rows",
            Parameters = "{\"people\": [{\"name\": null}]}",
            OperationInformation = "<script iterator=\"people\" xmlns=\"http://elberix.se/connector/database/1.0\"><code>SELECT :name</code></script>"
        }, CancellationToken.None);
        Assert.False(response.HasFailed);
    }
}
