/*
 * Checks that a workflow whose first lane is offline-only can be filled with the network off,
 * stays queued on the device and reaches the server once the network returns. The test builds and
 * publishes the workflow and logs in. It then cuts connectivity, fills and sends the form, checks
 * the offline area's count and status icon, goes home and reconnects. The finally block restores
 * connectivity even when a wait times out, so later tests don't start offline.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using Google.Android.Material.Navigation;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;
using Drawable = ElbeRix.Flow.Client.Android.NG.Resource.Drawable;
using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

public class OfflineTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task AWorkflowStartedOfflineIsQueuedAndSentOnceOnline()
    {
        // The first lane is offline-only; the handover and end step are placed on the second,
        // online-only lane, while the user step sets no lane.
        var workflow = new FlowWorkflow("Offline form", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OfflineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("note", false, false, false, false, true, false, LocalizedTemplateString.FromString("en", "Note"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Send"), TemplateString.Empty, handover, true, false));
        // note is the only public property.
        workflow.PublicProperties = [new PublicPropertyTemplate("note", new VariableUsage(WorkflowVariable.VariableType.Simple, ["note"]))];
        handover.Connection = new Connection(new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() });
        await server.Publish(workflow);
        var home = LoginTests.LogIn(server.Address);
        App.Until(() => App.Text(home, "Offline form") != null);
        var network = (ConnectivityManager)Platform.GetSystemService(Context.ConnectivityService);
        // Opens the drawer and keeps its menu for the later Visit calls.
        var menu = Looper.Run(() => { home.FindViewById<DrawerLayout>(Ids.drawer_layout).OpenDrawer(0); return home.FindViewById<NavigationView>(Ids.nav_view).Menu; });
        // Selects an item through the activity's handler, then waits for the given condition on
        // the resulting screen.
        void Visit(int item, Func<bool> shown) { Looper.Run(() => home.OnNavigationItemSelected(menu.FindItem(item))); App.Until(shown); }
        // Gives null until the offline area's group status icon is in the view tree.
        ImageView Status() => App.Tree(home.ContentView).OfType<ImageView>().FirstOrDefault(v => v.Id == Ids.query_group_status);
        try
        {
            // The network goes off before the workflow opens, so the execution starts offline.
            Looper.Run(() => network.SetConnected(false));
            var execution = HomeTests.Open(home, "Offline form");
            App.Until(() => App.Tree(execution.ContentView).OfType<EditText>().Any(e => e.Id == Ids.textInputField));
            Looper.Run(() =>
            {
                App.Tree(execution.ContentView).OfType<EditText>().First(e => e.Id == Ids.textInputField).Text = "Checked offline";
                App.Text(execution, "Send").PerformClick();
            });
            // After Send the app is back home, yet the next line expects nothing on the server.
            App.Until(() => Platform.Top is HomeNavControllerActivity);
            Assert.Empty(server.State.Executions);
            // The drawer offers the offline area, which lists the queued execution as waiting; its home item goes back home.
            Assert.True(Looper.Run(() => menu.FindItem(Ids.nav_offline).IsVisible));
            // The count reads 0/2 while neither of the execution's two items has been sent.
            Visit(Ids.nav_offline, () => App.Text(home, "0/2") != null && Status() != null);
            // Compares the icon's resource id rather than its image.
            Assert.Equal(Drawable.icon_schedule, Looper.Run(() => ((ResourceDrawable)Status().Drawable).Id));
            // Home is shown again, with its menu list and the workflow row, before the network
            // comes back.
            Visit(Ids.nav_home, () => App.Tree(home.ContentView).Any(v => v.Id == Ids.menu_recyclerView) && App.Text(home, "Offline form") != null);
            Looper.Run(() => network.SetConnected(true));
            // Gives the queued send up to 60 seconds, longer than the default wait.
            App.Until(() => server.State.Executions.Any(), 60);
        }
        finally { ConnectivityManager.Connected = true; }
        // Exactly one execution is expected, and its handed-over data has to contain the typed
        // note.
        Assert.Contains("Checked offline", server.State.Executions.Single().Handover.DeliverableExecution.Data);
        // Both of its items sent, the offline area counts them.
        Visit(Ids.nav_offline, () => App.Text(home, "2/2") != null);
        // Lets the remaining work finish so that its crashes are counted too.
        Platform.Idle();
        Assert.Empty(App.Crashes);
    }
}
