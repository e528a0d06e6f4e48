/*
 * Builds a second host from the service Startup on the same SQLite file that a running
 * ConnectorService created. It takes the misc and execution queue services and the monitoring
 * settings repository from that host. Incoming-message logging is switched on for the misc queue
 * only, and then an execution request is added. No file may appear under the logging base path,
 * because the execution queue's settings were left as stored.
 */
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Miscellaneous.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;

/// <summary>
/// A queue's monitoring settings (its message log), from the program's own host, on the SQLite
/// database a started service made.
/// </summary>
public class QueueMonitoringTests
{
    [Fact]
    public async Task LoggingOneQueueLeavesTheOthersUnlogged()
    {
        using var service = new ConnectorService();
        // The connection string names the service's connector.db, so both hosts work on one
        // database.
        using var host = Infrastructure.CreateHostBuilder<Elberix.Connector.Service.Core.Private.Startup>(new[]
        {
            "--ConnectionStrings:LocalDb", $"Data Source={Path.Combine(service.Folder, "connector.db")}"
        }).Build();
        var misc = host.Services.GetRequiredService<IMiscQueueService>();
        var execution = host.Services.GetRequiredService<IExecutionQueueService>();
        var repository = host.Services.GetRequiredService<IQueueMonitoringSettingsRepository>();

        // The queue stores its default settings as it is made.
        var settings = await ConnectorService.Eventually(() => repository.GetMonitoringSettingsByQueueNameAsync(misc.Name, default), s => s != null);
        // A base path inside the service folder limits the check below to files this test could
        // have caused.
        settings.BasePath = Path.Combine(service.Folder, "monitoring");
        settings.LogIncomingMessages = true;
        await repository.UpdateMonitoringSettingsAsync(settings, default);

        var correlationId = Guid.NewGuid();
        await execution.AddToRequestQueue(new ExecutionRequestQueueItem
        {
            RequestContext = new RequestContext { Created = DateTime.UtcNow, Partner = Partner.InternalPartner, CorrelationId = correlationId },
            Message = new ExecutionRequestMessage { CorrelationId = correlationId, CreationTime = DateTime.UtcNow, FlowUser = "admin", ConnectorId = Guid.NewGuid() }
        }, default);
        Assert.Empty(Directory.EnumerateFiles(settings.BasePath, "*", SearchOption.AllDirectories));
    }
}
