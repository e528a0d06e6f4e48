using System.Net;
using System.Net.Sockets;
using Bunit;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Pages;
using Elberix.Connector.Database.WELTADOR10.DbContext;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;

public class Weltador10Tests
{
    [Fact]
    public async Task AnInstanceConfiguredOnItsPageIsPingedByTheValidator()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.WELTADOR10.Startup, DatabaseConnectorSqliteDbContext>();
        var repository = service.Get<IConfigurationRepository<WELTADOR10DatabaseConnectorConfiguration>>();
        var page = service.Pages.Render<Create>();
        foreach (var (field, value) in new[] { ("Name", "erp"), ("Server", "http://127.0.0.1:1/"), ("Global User ID", "ifsapp"), ("Global Password", "secret") })
            page.Find($"input[placeholder='{field}']").Change(value);
        page.Find("form").Submit();
        await ConnectorHost.Until(async () => (await repository.GetAllConfigurationsAsync(default)).Count > 0);
        var configuration = (await repository.GetAllConfigurationsAsync(default)).Single();
        Assert.Equal("http://127.0.0.1:1/", configuration.Instance);

        var validator = service.Get<IConfigurationValidationService<WELTADOR10DatabaseConnectorConfiguration>>();
        var context = service.Get<IRequestContextFactory>().CreateInternalAdHocContext();
        configuration.UseOpenIdLogin = "Yes";
        var unreachable = await validator.TestCredentialsAsync(configuration, "admin", context, default);
        Assert.False(unreachable.Success);
        Assert.Equal("Failed to connect to WELTADOR", unreachable.Message);

        // Served on 127.0.0.1: the ping passes and the credentials query goes to the execution queue,
        // where the test answers it as the net48 runtime (072, not part of this host) would.
        using var server = new HttpListener();
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        configuration.Instance = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        server.Prefixes.Add(configuration.Instance);
        server.Start();
        _ = Task.Run(async () => { var request = await server.GetContextAsync(); request.Response.StatusCode = 200; request.Response.Close(); });
        var queue = service.Get<IExecutionQueueService>();
        var test = validator.TestCredentialsAsync(configuration, "admin", context, default);
        ExecutionRequestQueueItem query = null;
        await ConnectorHost.Until(async () => (query = await queue.DequeueRequest(default)) != null);
        Assert.Contains("select sysdate from dual", query.Message.OperationInformation);
        await queue.AddToResponseQueue(new ExecutionResponseQueueItem { SynchronizationId = query.SynchronizationId, RequestContext = query.RequestContext,
            Message = new ExecutionResponseMessage { CorrelationId = query.Message.CorrelationId, Response = "{\"Target\":\"2026-01-01\"}" } }, default);
        var served = await test;
        Assert.True(served.Success, served.Message);
    }
}
