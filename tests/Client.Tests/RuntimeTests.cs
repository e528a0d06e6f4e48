/*
 * Drives the client runtime end to end against an in-process Flow server over https. Workflows are
 * built in code and written by Publish as JSON files into the fixture's folder, and the client
 * downloads them when its menus are reloaded. LogIn wires a client context with the test's
 * workflow storage and the Connectivity object, so a test can set Online to false to push the
 * runtime into its offline queue and back again. The tests start jobs, drain the queue with a
 * QueueWorker, compute seeds, save state and move treasure between local vaults, checking what the
 * server recorded in State.
 */
using Client.Glossary;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Client.Tests;

/// <summary>
/// The stand-in with one user and a fresh folder of workflow files, over https with the test
/// certificate (the client downloads workflows from https://{host}/Download/Workflow/...).
/// </summary>
public sealed class WorkflowServerFixture : IAsyncLifetime
{
    private WebApplication server;

    public string Address { get; private set; }

    public string WorkflowFolder { get; } = Directory.CreateTempSubdirectory("flow-workflows").FullName;

    public FlowServerState State => server.Services.GetRequiredService<FlowServerState>();

    /// <summary>
    /// Two workflows whose seeds come from the column "value".
    /// </summary>
    public Guid[] Seeded { get; } = [Guid.NewGuid(), Guid.NewGuid()];

    public async Task InitializeAsync()
    {
        // The certificate comes from TestCertificate, which is made when the module loads, so the
        // client's https downloads can succeed. Both Seeded identities take their seed key from
        // the column value.
        server = FlowServerStandIn.Create(["--urls", "https://127.0.0.1:0", "--Kestrel:Certificates:Default:Path", TestCertificate.PfxPath,
            "--Kestrel:Certificates:Default:Password", TestCertificate.Password, "--Users:0:Login=anna", "--Users:0:Password=secret", "--WorkflowFolder", WorkflowFolder,
            $"--SeedKeyNames:{Seeded[0]}=value", $"--SeedKeyNames:{Seeded[1]}=value"]);
        await server.StartAsync();
        Address = server.Urls.First();
    }

    public async Task DisposeAsync() => await server.DisposeAsync();
}

public class RuntimeTests(WorkflowServerFixture server) : IClassFixture<WorkflowServerFixture>
{
    /// <summary>
    /// xUnit makes a new test class instance for each test, so every test starts with empty
    /// workflow storage, which all its LogIn calls share.
    /// </summary>
    private readonly InMemoryStorage workflowStorage = new();

    private readonly Connectivity connectivity = new();

    /// <summary>
    /// One object answers both the runtime's connectivity question and the queue worker's
    /// callbacks: IsOnline reads Online, automatic updates are off, and status changes are ignored.
    /// </summary>
    private sealed class Connectivity : IConnectivityStatusProvider, IQueueWorkerDelegate
    {
        public bool Online { get; set; } = true;
        public bool IsOnline() => Online;
        public bool ShouldUpdateAutomatically() => false;
        public void StatusChanged(string groupId, string itemId, QueueItemStatus status) { }
    }

    /// <summary>
    /// Saves the workflow as the stand-in's file; the client downloads it from there.
    /// </summary>
    private async Task Publish(FlowWorkflow workflow)
    {
        // Uses the same packing setup as the engine's compact type fields. The file is named by
        // the workflow's Identity plus .json, and the second test deletes exactly that path.
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        var text = await packing.Writer.WriteManual(workflow, packing);
        File.WriteAllText(Path.Combine(server.WorkflowFolder, workflow.Identity + ".json"), text);
    }

    private async Task<RuntimeSession> LogIn(bool offlineCapable = false, string address = null, SharedClientType clientType = SharedClientType.Web)
    {
        var context = new FlowClientContext(new WebChannelProvider(), workflowStorage, new InMemoryStorage(), new NullIconStorage(),
            new ReflectionFormatter([typeof(FlowWorkflow).Assembly]), new JsonDotNetWriter(), new ReflectionTypeResolver(), "en", "device-1", "tests",
            clientType, SharedClientSize.Large, offlineCapable, FlowEngineTypeConverters.DefaultResolver, connectivity, null, EncryptExternalCredential.NotEnforced);
        // The address parameter lets a test point the same setup at another server, such as the
        // one that has no features.
        var contact = (await new FlowClient(address ?? server.Address, context).MakeContact(true)).Result;
        return new RuntimeSession(await contact.StartSession("anna", "secret", []));
    }

    [Fact]
    public async Task StartsAWorkflowFromTheMenu()
    {
        // One online lane runs from the entry point to an assignment that puts 6 * 7 = 42 into
        // total, and then to an end step that returns total.
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var assign = new AssignmentStep(workflow, new Assignment("total", new TemplateString("{6 * 7}")));
        var end = new EndStep(workflow, ["total"], Guid.Empty, Guid.Empty, null);
        start.Connection = new Connection(assign);
        assign.Connection = new Connection(end);
        await Publish(workflow);
        var runtime = await LogIn();

        await runtime.ReloadMenusAndExecutions(new TimeMeasurement());
        var job = await runtime.StartLocalJob(Assert.Single(runtime.SharedWorkflowHeaders, h => h.Identity == workflow.Identity).Identity);
        // MoveForward is looped until it returns false, which runs the job to its end; IsAtEOW
        // then confirms that it got there.
        while (await job.MoveForward()) { }

        Assert.True(job.IsAtEOW);
        Assert.Contains(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == workflow.Identity);
    }

    [Fact]
    public async Task TellsInEnglishThatTheServerHasNoLongerTheWorkflowToStart()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        workflow.AddEntryPoint(new UserEntryPoint(workflow)).Connection = new Connection(new EndStep(workflow, [], Guid.Empty, Guid.Empty, null));
        await Publish(workflow);
        var runtime = await LogIn(clientType: SharedClientType.Android);
        await runtime.ReloadMenusAndExecutions(new TimeMeasurement());
        // The file is removed after the menu reload, so the client still knows the header but the
        // server has nothing to serve when the job starts.
        File.Delete(Path.Combine(server.WorkflowFolder, workflow.Identity + ".json"));

        var error = await Assert.ThrowsAsync<FlowClientUserMessageException>(() => runtime.StartLocalJob(workflow.Identity));
        // LogIn was given the Android client type, and the expected text is the English message
        // carrying the HTTP status.
        Assert.Equal("The server reported an error. (404 Not Found)", error.Message);
    }

    [Fact]
    public async Task QueuesAnExecutionOfflineAndSendsItOnline()
    {
        // The entry point stays in the first, offline lane, while the handover and the end step
        // are moved to the last, online lane, so getting past the handover needs the server.
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OfflineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(end);
        await Publish(workflow);
        var runtime = await LogIn(offlineCapable: true);
        await runtime.ReloadMenusAndExecutions(new TimeMeasurement());

        // With Online false, running the job fills the queue and does not reach the server, so the
        // execution is missing from State.Executions until the queue is sent.
        connectivity.Online = false;
        var job = await runtime.StartLocalJob(workflow.Identity);
        while (await job.MoveForward()) { }
        Assert.True(runtime.GetQueueCopy().Groups.Single().Items.Count > 0);
        Assert.DoesNotContain(server.State.Executions, e => e.ProcessIdentity == job.ProcessIdentity);

        connectivity.Online = true;
        // Each queue group is mapped to its bucket, and a group without a bucket becomes null in
        // the list handed to the worker.
        var buckets = runtime.GetQueueCopy().Groups.Select(g => runtime.GetQueueBucket(g.Id).TryGetValue(out var b) ? b : null).ToList();
        await new QueueWorker().Run(buckets, connectivity);

        Assert.Contains(server.State.Executions, e => e.ProcessIdentity == job.ProcessIdentity);
        Assert.False(runtime.HasQueueErrors());
    }

    [Fact]
    public async Task MakesASeedOfEachRowTheSeedWorkflowComputes()
    {
        foreach (var identity in server.Seeded)
        {
            var workflow = FlowWorkflow.Create(identity, Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
            workflow.AddEntryPoint(new UserEntryPoint(workflow)).Connection = new Connection(new EndStep(workflow, [], Guid.Empty, Guid.Empty, null));
            var seed = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.Machine)]);
            // The expression splits 'tea,cake,pie' at the commas and drops the row whose value is
            // cake, so the seed's end step returns two rows: tea and pie.
            var assign = new AssignmentStep(seed, new Assignment("seeds", new TemplateString("{Split('tea,cake,pie', ',') where value != 'cake'}")));
            seed.AddEntryPoint(new UserEntryPoint(seed)).Connection = new Connection(assign);
            assign.Connection = new Connection(new EndStep(seed, ["seeds"], Guid.Empty, Guid.Empty, null));
            // The second one reads a suitcase this device does not have.
            if (identity == server.Seeded[1]) seed.DefaultLane.AddOfflineDataset(new OfflineDataset("stock", Guid.NewGuid()));
            // The seed workflow is stored inside the main workflow and published in the same file.
            workflow.EmbedWorkflow(seed);
            await Publish(workflow);
        }
        var runtime = await LogIn();

        await runtime.ReloadMenusAndExecutions(new TimeMeasurement());

        var seeds = runtime.Menus.AllInboxes.SelectMany(i => i.ResumableWorkflows).OfType<ResumableSeedWorkflow>().ToList();
        // Only the first workflow's seeds appear, in order, because the second one's seed needs
        // the offline dataset.
        Assert.Equal(["tea", "pie"], seeds.Select(s => s.Key));
        Assert.All(seeds, s => Assert.Equal(server.Seeded[0], s.WorkflowIdentity));
    }

    [Fact]
    public async Task AsksAServerWithoutTheFeatureNoHelpRequests()
    {
        // The empty Features setting makes this server lack the help-request feature, and
        // reloading the menus against it must not throw.
        await using var older = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--Users:0:Login=anna", "--Users:0:Password=secret", "--Features="]);
        await older.StartAsync();
        var runtime = await LogIn(address: older.Urls.First());

        Assert.Null(await Record.ExceptionAsync(() => runtime.ReloadMenusAndExecutions(new TimeMeasurement())));
    }

    [Fact]
    public async Task SavingTheStateKeepsTheOtherEntriesOfItsStorage()
    {
        var runtime = await LogIn();
        var storage = new InMemoryStorage();
        // An unrelated entry is written first, so the test can check that saving the runtime state
        // adds Session without removing it.
        await storage.WriteEntry("Other", _ => ValueTask.CompletedTask);

        await runtime.ToState().Save(storage, runtime.FlowSession.FlowClient.ClientContext);

        Assert.True(storage.ContainsEntry("Other"));
        Assert.True(storage.ContainsEntry("Session"));
    }

    [Fact]
    public async Task StoresAndReadsBackATreasure()
    {
        var runtime = await LogIn();
        var serializer = runtime.FlowSession.FlowClient.Serializer;
        var id = Guid.NewGuid();
        var vault = await LocalVault.Create(new InMemoryStorage(), serializer);
        // The bytes are written into one vault, uploaded, then downloaded into a second, empty
        // vault, so the text read at the end must have come back from the server.
        await vault.WriteTreasureData(id, async s => await s.WriteAsync("treasure"u8.ToArray()), false);

        await runtime.UploadTreasureAndUpdateVault(new TreasureId(id), null, vault, null);
        var other = await LocalVault.Create(new InMemoryStorage(), serializer);
        await new TreasureDownloader(runtime.CreateRuntimeServerBus, runtime.SittingKey).DownloadTreasure(id, null, other);

        using var read = new StreamReader(await other.ReadTreasureData(id));
        Assert.Equal("treasure", await read.ReadToEndAsync());
    }
}
