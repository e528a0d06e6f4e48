using Android.App;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using ElbeRix.Flow.Client.Android.NG;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Android.Tests;

public class InboxTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>Hands its execution over at once; whoever picks it up is asked for a note, then Done ends it.</summary>
    public static FlowWorkflow Relay()
    {
        var workflow = new FlowWorkflow("Relay", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var pickup = new PickupStep(workflow) { Lane = workflow.Lanes.Last() };
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("note", false, false, false, false, true, false, LocalizedTemplateString.FromString("en", "Note"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges)) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(pickup);
        pickup.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Done"), TemplateString.Empty,
            new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() }, true, false));
        return workflow;
    }

    [Fact]
    public async Task AnExecutionHandedToTheUserShowsInTheInbox()
    {
        await server.Publish(Relay());
        var home = LoginTests.LogIn(server.Address);
        HomeTests.Open(home, "Relay");
        // Home's own start on its return runs first: one home command runs at a time, so a pull during it is refused,
        // and the refused pull's load mask would lift the start's while its reload still replaces the menus.
        App.Until(() => Platform.Top is HomeNavControllerActivity && server.State.Executions.Any() && !((BaseActivity)home).ProgressOverlay.IsShowing);
        Looper.Run(() => App.Tree(home.ContentView).OfType<SwipeRefreshLayout>().Single().PullToRefresh());
        // Home's load mask takes the taps while the refresh reloads (its menus have no inbox until the executions are in).
        App.Until(() => App.Text(home, "Inbox") != null && !((BaseActivity)home).ProgressOverlay.IsShowing);
        Looper.Run(() => { var row = (Views.View)App.Text(home, "Inbox"); while (!row.HasOnClickListeners) row = (Views.View)row.Parent; row.PerformClick(); });
        App.Until(() => Platform.Top is InboxActivity inbox && App.Text(inbox, "Relay") != null);
        Assert.Empty(App.Crashes);
    }
}
