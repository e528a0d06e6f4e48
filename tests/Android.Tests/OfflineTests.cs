using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Engine.Model;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Android.Tests;

public class OfflineTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task AWorkflowStartedOfflineIsQueuedAndSentOnceOnline()
    {
        var workflow = new FlowWorkflow("Offline form", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OfflineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() });
        await server.Publish(workflow);
        var home = LoginTests.LogIn(server.Address);
        App.Until(() => App.Text(home, "Offline form") != null);
        var network = (ConnectivityManager)Platform.GetSystemService(Context.ConnectivityService);
        try
        {
            Looper.Run(() => network.SetConnected(false));
            HomeTests.Open(home, "Offline form");
            App.Until(() => Platform.Top is HomeNavControllerActivity);
            Assert.Empty(server.State.Executions);
            Looper.Run(() => network.SetConnected(true));
            App.Until(() => server.State.Executions.Any(), 60);
        }
        finally { ConnectivityManager.Connected = true; }
        Assert.Empty(App.Crashes);
    }
}
