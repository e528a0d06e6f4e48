using ElbeRix.Flow.Engine.Model;
using ExecutionPage = ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Execution;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace WebClient.Tests;

public class OfflineTests(Server server) : WebClientContext(server), IClassFixture<Server>
{
    /// <summary>Its start lane runs offline only and hands over to an online lane.</summary>
    internal static FlowWorkflow OfflineForm()
    {
        var workflow = new FlowWorkflow("Offline form", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OfflineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(end);
        return workflow;
    }

    [Fact]
    public async Task QueuesAStartOfflineAndSendsItOnline()
    {
        var workflow = OfflineForm();
        await server.Publish(workflow);
        await SignIn();
        // A request without a workflow loads the menus (and the offline workflow) and is then refused.
        await Assert.ThrowsAsync<ElbeRix.Flow.Engine.Scripting.ProgramExecutionException>(() =>
            Injector.ProcessStartPortalRequest(null, null, null, null, null, null, null));

        Online = false;
        await Injector.ProcessStartPortalRequest(workflow.Identity, null, null, null, null, null, null);
        Render<MudBlazor.MudPopoverProvider>();
        Render<ExecutionPage>(p => p.Add(e => e.ExecutionId, Guid.Parse(Uri.Uri.Split('/').Last())));
        // The execution is queued and the page goes back home; nothing reaches the server while offline.
        await Until(() => Uri.Uri == Uri.BaseUri);
        Assert.Empty(server.State.Executions);

        Online = true;
        await Until(() => server.State.Executions.Any());
        await DisposeAsync();
    }
}
