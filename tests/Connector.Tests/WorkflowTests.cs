/*
 * Runs the connector service's host in-process against an in-process Flow server and checks
 * workflow import, the admin pages, partner updates and workflow execution. Start builds a
 * one-lane machine workflow that assigns 6 * 7 to total and writes it as JSON into a temp folder
 * that the Flow server serves. It then creates the SQLite schema, starts both hosts, and returns
 * them with the workflow, its JSON text and the Flow server's recorded state. Each test disposes
 * the returned Running, and page tests render Blazor components through bUnit, which resolves
 * missing services from a scope of the running host.
 */
using Bunit;
using Elberix.Connector.Service.Core;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Service.Core.Areas.Configuration;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Workflows;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Service.Core.Areas.Workflows.UI.Pages;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using Elberix.Connector.Service.Core.Private;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

/// <summary>
/// The connector service's own host (in-process, on SQLite) with the Flow server stand-in, serving
/// a machine workflow from its folder, as its partner.
/// </summary>
public class WorkflowTests
{
    /// <summary>Stops the service (its workers log while they stop) before it is disposed.</summary>
    private sealed class Running(IHost host, IAsyncDisposable flowServer) : IAsyncDisposable
    {
        public async ValueTask DisposeAsync()
        {
            // StopAsync runs before Dispose so the workers stop, and log, while the host's
            // services still exist; the Flow server is disposed only after the service host is
            // gone.
            await host.StopAsync();
            host.Dispose();
            await flowServer.DisposeAsync();
        }
    }

    private static async Task<(IHost, IAsyncDisposable, Workflow, string, FlowServerState)> Start()
    {
        var folder = Directory.CreateTempSubdirectory("connector-workflows").FullName;
        var workflow = new Workflow("Total", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.Machine)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var assign = new AssignmentStep(workflow, new Assignment("total", new TemplateString("{6 * 7}")));
        var end = new EndStep(workflow, ["total"], Guid.Empty, Guid.Empty, null);
        start.Connection = new Connection(assign);
        assign.Connection = new Connection(end);
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        var text = await packing.Writer.WriteManual(workflow, packing);
        // The text is returned as well, so that a test can store the very same JSON in the
        // repository.
        File.WriteAllText(Path.Combine(folder, "total.json"), text);

        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(30); // the pages' waits, under the whole suite's load
        var flowServer = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--ConnectorPollWait", "1", "--WorkflowFolder", folder]);
        await flowServer.StartAsync();
        // The local database file lives in the same temp folder, and the service's default server
        // is the Flow server's bound address with admin as user and password.
        var host = Infrastructure.CreateHostBuilder<Elberix.Connector.Service.Core.Private.Startup>(["--urls", "http://127.0.0.1:0",
            "--ConnectionStrings:LocalDb", $"Data Source={Path.Combine(folder, "connector.db")}", "--DefaultServers:DefaultServer:0:Url", flowServer.Urls.First(),
            "--DefaultServers:DefaultServer:0:User", "admin", "--DefaultServers:DefaultServer:0:Password", "admin"]).Build();
        // What the program does before it serves: the schema of its (internal) SQLite context.
        using (var scope = host.Services.CreateScope())
            ((DbContext)scope.ServiceProvider.GetRequiredService(typeof(Infrastructure).Assembly.GetType("Elberix.Connector.Service.Core.Private.CoreConnectorSqliteDbContext")!)).Database.EnsureCreated();
        // The schema is created before StartAsync, so the workers find their tables as soon as
        // they start.
        await host.StartAsync();
        return (host, new Running(host, flowServer), workflow, text, flowServer.Services.GetRequiredService<FlowServerState>());
    }

    [Fact]
    public async Task ImportsAWorkflowFromTheFlowServer()
    {
        var (host, running, workflow, _, state) = await Start();
        // Running is kept and disposed at the end of the test through await using, which stops
        // both hosts.
        await using var _ = running;
        await using var context = new BunitContext();
        // Loose mode makes unplanned JavaScript calls from the components return defaults and not
        // fail the render.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        using var scope = host.Services.CreateScope();
        // Services the test context lacks are resolved from a scope of the running host, so the
        // rendered pages work against the live service.
        context.Services.AddFallbackServiceProvider(scope.ServiceProvider);
        context.Services.AddScoped<Radzen.DialogService>().AddScoped<Radzen.NotificationService>();
        context.AddAuthorization().SetAuthorized("admin");

        // The page lists the Flow servers once, when it opens: wait for the start-up registration.
        var partners = host.Services.GetRequiredService<Elberix.Connector.Service.Core.Areas.Partner.Services.IPartnerManagementQueueService>();
        // The list Eventually returns is used further on, where Single requires exactly one
        // partner, and it counts only once that partner has a ConfigurationChanged poll endpoint.
        var listed = await ConnectorService.Eventually(() => partners.ListPartners(CancellationToken.None),
            p => p.Any(x => x.HttpPoll?.Endpoints.Any(e => e.EndpointKind == Elberix.Connector.Service.Core.Areas.Partner.Model.EndpointKind.ConfigurationChanged) == true));

        // A configuration made as its page makes it reaches the Flow server before the page is answered; the
        // Flow server saved on its edit page (whose credential check the Flow server answers and does not list)
        // is sent it again.
        var made = await host.Services.GetRequiredService<IConfigurationQueueService>().AddSynchronousRequestAndWaitForResponse(new InternalConfigurationSynchronizationRequestMessage<ConnectorConfigurationCore>
        {
            Change = ConfigurationChange.Create, ChangedBy = "admin", CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = "N/A",
            Configuration = new ConnectorConfigurationCore { Id = Guid.NewGuid(), Name = "files" }
        }, host.Services.GetRequiredService<IRequestContextFactory>().CreateContext(Guid.NewGuid(), Elberix.Connector.Service.Core.Areas.Partner.Model.Partner.InternalPartner), CancellationToken.None);
        // If the request failed, its error message becomes the assertion's message.
        Assert.False(made.HasFailed, made.ErrorMessage);
        Assert.Contains(state.ConfigurationChanges, c => c.RawConfiguration.Name == "files");
        // The edit page opens on the one listed partner, and the wait covers the time until its
        // password field has rendered.
        var edit = context.Render<Elberix.Connector.Service.Core.Areas.FlowServer.Pages.Edit>(p => p.Add(x => x.ServerId, listed.Single().Id));
        edit.WaitForAssertion(() => edit.Find("input[name=FlowServerPassword]").Change("admin"));
        edit.Find("form").Submit();
        // More than one change named files means that saving the edit page pushed the
        // configuration again, on top of the change sent when it was created.
        var pushed = await ConnectorService.Eventually(() => Task.FromResult(state.ConfigurationChanges.ToList()), c => c.Count(x => x.RawConfiguration.Name == "files") > 1);
        Assert.True(pushed.Count(c => c.RawConfiguration.Name == "files") > 1);
        // Every recorded change is checked here, not only those named files, and each must carry
        // the filesystem species.
        Assert.All(pushed, c => Assert.Equal("filesystem", c.RawConfiguration.Species));
        var page = context.Render<ImportFromFlowServer>();
        // A render between finding the row and clicking it drops the handler the click names: find it again.
        void Row(Action<AngleSharp.Dom.IElement> click) => page.WaitForAssertion(() => click(page.Find("tr.rz-data-row td")));
        // Each double click goes one level down in the list, and the assertion after each round
        // names what the page must show before the next click.
        Row(c => c.Click());
        Row(c => c.DoubleClick());
        page.WaitForAssertion(() => Assert.Contains("Total", page.Find("tr.rz-data-row").TextContent));
        Row(c => c.Click());
        Row(c => c.DoubleClick());
        page.WaitForAssertion(() => Assert.Contains("Is active version", page.Markup));
        Row(c => c.DoubleClick());
        page.WaitForAssertion(() => Assert.Contains("Ready to import", page.Markup));
        // The button that is clicked is the last one whose text contains Import workflow.
        page.FindAll("button").Last(b => b.TextContent.Contains("Import workflow")).Click(); // the last: the step header comes first

        var repository = host.Services.GetRequiredService<IWorkflowRepository>();
        await ConnectorService.Eventually(() => repository.GetAllWorkflows(CancellationToken.None), w => w.Count > 0);
        // The stored workflow's Id must equal the Version Guid of the workflow built in Start.
        Assert.Equal(workflow.Version, Assert.Single(await repository.GetAllWorkflows(CancellationToken.None)).Id);
    }

    /// <summary>The Flow server list and the main page's queues and worker services.</summary>
    [Fact]
    public async Task ListsTheFlowServerTheQueuesAndTheWorkers()
    {
        var (host, running, _, _, _) = await Start();
        await using var _ = running;
        await using var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        using var scope = host.Services.CreateScope();
        context.Services.AddFallbackServiceProvider(scope.ServiceProvider);
        context.Services.AddScoped<Radzen.DialogService>().AddScoped<Radzen.TooltipService>();
        context.AddAuthorization().SetAuthorized("admin");
        // Any JavaScript call that returns a Rect gets a size of 400 by 200.
        context.JSInterop.Setup<Radzen.Blazor.Rendering.Rect>(_ => true).SetResult(new() { Width = 400, Height = 200 }); // the gauges measure themselves

        var partners = host.Services.GetRequiredService<Elberix.Connector.Service.Core.Areas.Partner.Services.IPartnerManagementQueueService>();
        // Here the partner is found by its FlowServer tag, and its registration URL must show up
        // in the servers table.
        var listed = await ConnectorService.Eventually(() => partners.ListPartners(CancellationToken.None), p => p.Any(x => x.Tags?.Any(t => t.Tag == "FlowServer") == true));
        var servers = context.Render<Elberix.Connector.Service.Core.Areas.FlowServer.Pages.Index>();
        servers.WaitForAssertion(() => Assert.Contains(listed.Single().HttpPoll.RegistrationUrl, servers.Find("tbody").TextContent));
        // TabIndex 1 opens the main page on the tab that shows Execution Poll, and clicking Queues
        // then brings up the partner management queue.
        var main = context.Render<Elberix.Connector.Service.Core.Pages.Index>(p => p.Add(x => x.TabIndex, 1));
        main.WaitForAssertion(() => Assert.Contains("Execution Poll", main.Markup));
        main.WaitForAssertion(() => main.FindAll("button").First(b => b.TextContent.Contains("Queues")).Click());
        main.WaitForAssertion(() => Assert.Contains("Partner Management Queue Service", main.Markup));
    }

    /// <summary>An update with HTTP API and poll sections replaces the Flow server partner's; the poll keeps its registered endpoints.</summary>
    [Fact]
    public async Task UpdatingAPartnersHttpApiReplacesIt()
    {
        var (host, running, _, _, state) = await Start();
        await using var _ = running;
        // Waits until the Flow server has counted at least two registrations of the service, and
        // the fixed delay then leaves time for the second registration's partner update.
        await ConnectorService.Eventually(() => Task.FromResult(state.RegistrationsOf(PartnerTests.ServiceId)), n => n >= 2);
        await Task.Delay(2000); // the second registration's partner update
        var partners = host.Services.GetRequiredService<IPartnerManagementQueueService>();
        var id = (await partners.ListPartners(CancellationToken.None)).Single().Id;
        // The poll endpoint count is read before the update, so it can be compared with the count
        // afterwards.
        var endpoints = (await partners.GetPartnerById(id, CancellationToken.None)).HttpPoll.Endpoints.Count;

        (await partners.EnqueueAndWaitForResponse(new UpdatePartnerRequest { PartnerId = id,
            HttpApiIntegration = new HttpApiIntegration { Enabled = true, BaseUris = [new HttpBaseUri { Enabled = true, Uri = "http://127.0.0.1:1/" }] },
            HttpPollIntegration = new HttpPollIntegration { Enabled = true, RegistrationEndpoint = "http://127.0.0.1:2/" } }, CancellationToken.None)).EnsureSuccess();
        // After the update the API base URIs are exactly the one that was sent, the registration
        // URL is the new one, and the endpoint count is unchanged; that count must be nonzero for
        // the comparison to show anything.
        var partner = await partners.GetPartnerById(id, CancellationToken.None);
        Assert.Equal(new[] { "http://127.0.0.1:1/" }, partner.HttpApi.BaseUris.Select(b => b.Uri));
        Assert.Equal(("http://127.0.0.1:2/", endpoints), (partner.HttpPoll.RegistrationUrl, partner.HttpPoll.Endpoints.Count));
        Assert.NotEqual(0, endpoints);
    }

    /// <summary>A stored workflow run by the engine as the service runs one for a request.</summary>
    [Fact]
    public async Task RunsAStoredWorkflowWithTheEngine()
    {
        var (host, running, workflow, text, _) = await Start();
        await using var _ = running;
        var repository = host.Services.GetRequiredService<IWorkflowRepository>();
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        // Both the workflow JSON and an empty ConnectorTaskCollection are stored with an @ prefix,
        // under the workflow's Version, with 1 and an empty Guid.
        await repository.AddWorkflow(workflow.Version, 1, Guid.Empty, "Total", "@" + text,
            "@" + await packing.Writer.WriteManual(new ConnectorTaskCollection(), packing), "", CancellationToken.None);

        // The request context is created with a null partner.
        var execution = new WorkflowExecutionService(repository, Guid.NewGuid(),
            host.Services.GetRequiredService<IRequestContextFactory>().CreateContext(Guid.NewGuid(), null), host.Services.GetRequiredService<IExecutionQueueService>());
        // The workflow is addressed by its Version as a string and gets empty parameters. The
        // result is the end step's total serialized as JSON, 6 * 7 = 42.
        var result = await execution.ExecuteWorkflow(new ExecutionRequestMessage { Parameters = "{}" }, workflow.Version.ToString(), new OperationRuntimeConfiguration(), CancellationToken.None);
        Assert.Equal("{\"total\":42}", result);
    }
}
