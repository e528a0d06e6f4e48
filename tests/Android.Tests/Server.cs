using Client.Tests;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Android.Tests;

/// <summary>
/// The Flow server stand-in on 127.0.0.1 with one user (anna, password secret), over https with
/// the test certificate, started the way tests/Presenter.Tests starts it.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    private WebApplication server;

    public string Address { get; private set; }

    public FlowServerState State => server.Services.GetRequiredService<FlowServerState>();

    public string WorkflowFolder { get; } = Directory.CreateTempSubdirectory("flow-workflows").FullName;

    /// <summary>Where the stand-in keeps the files it was sent, each under its treasure's id.</summary>
    public string TreasureFolder { get; } = Directory.CreateTempSubdirectory("flow-treasures").FullName;

    public async Task InitializeAsync()
    {
        server = FlowServerStandIn.Create(["--urls", "https://127.0.0.1:0", "--Kestrel:Certificates:Default:Path", TestCertificate.PfxPath,
            "--Kestrel:Certificates:Default:Password", TestCertificate.Password, "--Users:0:Login=anna", "--Users:0:Password=secret",
            "--WorkflowFolder", WorkflowFolder, "--TreasureFolder", TreasureFolder]);
        await server.StartAsync();
        Address = server.Urls.First();
    }

    /// <summary>Saves the workflow as the stand-in's file; the app downloads it from there.</summary>
    public async Task Publish(FlowWorkflow workflow)
    {
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        File.WriteAllText(Path.Combine(WorkflowFolder, workflow.Identity + ".json"), await packing.Writer.WriteManual(workflow, packing));
    }

    /// <summary>
    /// The server stays up until the run ends: an earlier test's app may still call it (a reload's
    /// preferences download), and a refused call would count as the next test's crash.
    /// </summary>
    public Task DisposeAsync() => Task.CompletedTask;
}
