/*
 * Starts a connector service in-process for tests. It returns the host, its temporary folder and a
 * bUnit context whose services fall back to the host's. Start creates the SQLite schema before
 * starting the host, and disposal releases the pages before stopping the host. Until polls a
 * probe. ValidatorPingsTheInstance drives a credentials test end to end by playing both the pinged
 * instance and the runtime that answers the queued test query.
 */
using System.Net;
using System.Net.Sockets;
using Bunit;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Service.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

/// <summary>
/// A connector service's own host (in-process, its store a fresh SQLite file), schema made as the
/// program makes it, and a page renderer on its services.
/// </summary>
public sealed class ConnectorHost : IAsyncDisposable
{
    /// <summary>
    /// Port 0 lets the OS pick a free port. The LocalDb connection string points the service's
    /// store at a new file in a fresh temporary folder, so no two hosts share a database.
    /// </summary>
    public static async Task<ConnectorHost> Start<TStartup, TContext>() where TStartup : class where TContext : DbContext
    {
        var folder = Directory.CreateTempSubdirectory("connector").FullName;
        var host = Infrastructure.CreateHostBuilder<TStartup>(["--urls", "http://127.0.0.1:0",
            "--ConnectionStrings:LocalDb", $"Data Source={Path.Combine(folder, "connector.db")}"]).Build();
        // The context is resolved inside a scope and released with it. EnsureCreated runs before
        // StartAsync so the schema exists before anything the host starts can use it.
        using (var scope = host.Services.CreateScope())
            scope.ServiceProvider.GetRequiredService<TContext>().Database.EnsureCreated();
        await host.StartAsync();
        var pages = new BunitContext();
        // Loose mode makes unplanned JavaScript calls from rendered components return defaults
        // instead of failing the render.
        pages.JSInterop.Mode = JSRuntimeMode.Loose;
        // Services not registered on the bUnit context are resolved from a scope of the host, so
        // pages see the same store and queue as the tests.
        pages.Services.AddFallbackServiceProvider(host.Services.CreateScope().ServiceProvider);
        pages.Services.AddScoped<Radzen.DialogService>().AddScoped<Radzen.NotificationService>()
            .AddScoped<Elberix.Connector.Service.Core.Shared.IUIService, Elberix.Connector.Service.Core.Shared.UIService>(); // on the page's own dialog service
        pages.AddAuthorization().SetAuthorized("admin");
        return new ConnectorHost { Host = host, Pages = pages, Folder = folder };
    }

    public IHost Host { get; private init; }
    public BunitContext Pages { get; private init; }
    public string Folder { get; private init; }

    public T Get<T>() => Host.Services.GetRequiredService<T>();

    /// <summary>Waits (up to 30 s) until the probe holds.</summary>
    public static async Task Until(Func<Task<bool>> probe)
    {
        // 150 tries with 200 ms between them give the 30 s. The loop stops as soon as the probe
        // returns true. If it never does, the method simply returns and leaves the failure to the
        // caller's next assertion.
        for (var i = 0; i < 150 && !await probe(); i++)
            await Task.Delay(200);
    }

    /// <summary>
    /// The validator's credentials test (as the internal partner, with a ping option set): an unreachable
    /// instance fails; one served on 127.0.0.1 passes the ping and its test query, answered here as the
    /// net48 runtime (072, not part of the host) would, succeeds.
    /// </summary>
    public async Task ValidatorPingsTheInstance<T>(T configuration, Action<string> setInstance) where T : CoreConnectorConfigurationBase, new()
    {
        var validator = Get<IConfigurationValidationService<T>>();
        var context = Get<IRequestContextFactory>().CreateInternalAdHocContext();
        // Port 1 on the loopback address is expected to refuse the connection, which gives the
        // unreachable case.
        setInstance("http://127.0.0.1:1/");
        var unreachable = await validator.TestCredentialsAsync(configuration, "admin", context, default);
        Assert.Equal((false, "Failed to connect to WELTADOR"), (unreachable.Success, unreachable.Message));

        using var server = new HttpListener();
        // A listener on port 0 gets a free port from the OS. It is stopped at once so the
        // HttpListener can take that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var instance = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
        free.Stop();
        setInstance(instance);
        server.Prefixes.Add(instance);
        server.Start();
        // Answers exactly one request, the ping, with 200 and closes it; nothing answers later
        // requests to this listener.
        _ = Task.Run(async () => { var ping = await server.GetContextAsync(); ping.Response.StatusCode = 200; ping.Response.Close(); });
        var queue = Get<IExecutionQueueService>();
        // Not awaited yet: after the ping, the validator queues its test query and waits for a
        // response, which only this method supplies below.
        var test = validator.TestCredentialsAsync(configuration, "admin", context, default);
        ExecutionRequestQueueItem query = null;
        await Until(async () => (query = await queue.DequeueRequest(default)) != null);
        Assert.Contains("select sysdate from dual", query.Message.OperationInformation);
        // The reply copies the request's synchronization id, request context and correlation id so
        // the waiting credentials test can match it to its query.
        await queue.AddToResponseQueue(new ExecutionResponseQueueItem { SynchronizationId = query.SynchronizationId, RequestContext = query.RequestContext,
            Message = new ExecutionResponseMessage { CorrelationId = query.Message.CorrelationId, Response = "{\"Target\":\"2026-01-01\"}" } }, default);
        var served = await test;
        Assert.True(served.Success, served.Message);
    }

    public async ValueTask DisposeAsync()
    {
        // Pages go first because their services come from a scope of the host.
        await Pages.DisposeAsync();
        await Host.StopAsync();
        Host.Dispose();
    }
}
