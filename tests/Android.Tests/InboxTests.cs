using Android.App;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using ElbeRix.Flow.Client.Android.NG;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Engine.Model;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Android.Tests;

public class InboxTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task AnExecutionHandedToTheUserShowsInTheInbox()
    {
        var workflow = new FlowWorkflow("Relay", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var pickup = new PickupStep(workflow) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(pickup);
        pickup.Connection = new Connection(new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() });
        await server.Publish(workflow);
        var home = LoginTests.LogIn(server.Address);
        HomeTests.Open(home, "Relay");
        App.Until(() => Platform.Top is HomeNavControllerActivity && server.State.Executions.Any());
        Looper.Run(() => App.Tree(home.ContentView).OfType<SwipeRefreshLayout>().Single().PullToRefresh());
        // Home's load mask takes the taps while the refresh reloads (its menus have no inbox until the executions are in).
        App.Until(() => App.Text(home, "Inbox") != null && !((BaseActivity)home).ProgressOverlay.IsShowing);
        Looper.Run(() => { var row = (Views.View)App.Text(home, "Inbox"); while (!row.HasOnClickListeners) row = (Views.View)row.Parent; row.PerformClick(); });
        App.Until(() => Platform.Top is InboxActivity inbox && App.Text(inbox, "Relay") != null);
        Assert.Empty(App.Crashes);
    }
}
