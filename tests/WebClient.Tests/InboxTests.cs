/*
 * Publishes a two-lane relay workflow, starts it, and follows the handed-over execution through
 * the home menu, the inbox list and the execution page until the server finishes it. State passes
 * through event handlers: TransitionedToInboxView yields the inbox id and TransitionedToExecution
 * the taken execution id, and each id is given to the injector before the view that uses it is
 * created. Every wait polls with Until or bUnit's WaitForAssertion, since the presenters answer
 * asynchronously.
 */
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Home;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using ExecutionPage = ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Execution;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace WebClient.Tests;

public class InboxTests(Server server) : WebClientContext(server), IClassFixture<Server>
{
    /// <summary>The first lane starts and hands over; the second lane picks up, asks for a name and ends.</summary>
    internal static FlowWorkflow Relay()
    {
        // The entry point gets no lane here; the handover, pickup, user step and end are all put
        // on the last lane.
        var workflow = new FlowWorkflow("Relay", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var pickup = new PickupStep(workflow) { Lane = workflow.Lanes.Last() };
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, LocalizedTemplateString.FromString("en", "Name"), null,
                InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges)) { Lane = workflow.Lanes.Last() };
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() };
        // The user step's input variable "name" is exposed as a public property of the same name.
        workflow.PublicProperties = [new PublicPropertyTemplate("name", new VariableUsage(WorkflowVariable.VariableType.Simple, ["name"]))];
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(pickup);
        pickup.Connection = new Connection(ask);
        // The Send button's connection leads the user step to the end step.
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Send"), TemplateString.Empty, end, true, false));
        return workflow;
    }

    [Fact]
    public async Task ListsAHandedOverExecutionAndTakesItToTheEnd()
    {
        var workflow = Relay();
        await server.Publish(workflow);
        await SignIn();
        // The portal start navigates to a URI ending in the new execution id, which the render
        // below reads from the last path segment.
        await Injector.ProcessStartPortalRequest(workflow.Identity, null, null, null, null, null, null);
        Render<MudBlazor.MudPopoverProvider>();
        Render<ExecutionPage>(p => p.Add(e => e.ExecutionId, Guid.Parse(Uri.Uri.Split('/').Last())));
        // The page navigating back to the base URI marks the end of what this user can run before
        // the handover.
        await Until(() => Uri.Uri == Uri.BaseUri);

        var home = new HomeViewModel(Injector.CreateHomeViewPresenter(), Injector.CreateHomeViewStrings(), new MenuDisclosureStateContainer(),
            new StartedExecutionState(), new HomeTransitionState(), Injector.CreateWebLinkHandlingService());
        var inboxId = Guid.Empty;
        // Handlers are attached before ReloadCommand runs, so neither the inbox transition nor the
        // preferences message can be missed.
        home.TransitionedToInboxView += (_, e) => inboxId = e.InboxId;
        var preferences = "";
        home.PreferencesUpdated += (_, e) => preferences = e.Message;
        home.ReloadCommand.Execute(null);
        // Reload both builds the menus and reports preferences; waiting for both keeps the
        // assertion below from reading an empty message.
        await Until(() => home.Menus.SelectMany(m => m.Items).Any(i => i.IsInbox) && preferences != "");
        Assert.Equal(Injector.CreateHomeViewStrings().PreferencesUpdated, preferences);
        home.Menus.SelectMany(m => m.Items).Single(i => i.IsInbox).Click();
        await Until(() => inboxId != Guid.Empty);
        // The injector gets the inbox id ahead of CreateInboxViewPresenter on the next line.
        Injector.SetInboxInfo(inboxId);
        var inbox = new InboxViewModel(Injector.CreateInboxViewPresenter(), new HomeTransitionState());
        var taken = Guid.Empty;
        inbox.TransitionedToExecution += (_, e) => taken = e.ExecutionId;
        var list = Render<InboxView>(p => p.Add(v => v.ViewModel, inbox));
        list.WaitForAssertion(() => Assert.Contains("Relay", list.Markup), TimeSpan.FromSeconds(20));
        // Taking the item raises TransitionedToExecution with the execution id.
        list.Find("#inbox-item-1").Click();
        await Until(() => taken != Guid.Empty);
        // Taken, it leaves the server's list: the inbox holds it once, as the job taken.
        var menuUpdated = false;
        home.MenuUpdated += (_, _) => menuUpdated = true;
        home.ReloadCommand.Execute(null);
        await Until(() => menuUpdated);
        var again = new InboxViewModel(Injector.CreateInboxViewPresenter(), new HomeTransitionState());
        // Polls for the fresh view model's items, then requires exactly one.
        await Until(() => again.Items.Count > 0);
        Assert.Single(again.Items);

        // Same order as with the inbox: the job info is set first, then the page for that
        // execution is rendered.
        Injector.SetExecutionJobInfo(taken);
        var page = Render<ExecutionPage>(p => p.Add(e => e.ExecutionId, taken));
        var rows = page.WaitForComponent<ElbeRix.Flow.Client.SharedWebComponents.Components.InfiniteScroll<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.RowViewModel>>(TimeSpan.FromSeconds(20));
        // Runs LoadMoreItems on the renderer's dispatcher through InvokeAsync, since nothing in
        // the test scrolls to trigger it.
        await rows.InvokeAsync(() => rows.Instance.LoadMoreItems());
        // WaitForAssertion retries until the text input exists and accepts the value.
        page.WaitForAssertion(() => page.Find("input").Input("Grace"), TimeSpan.FromSeconds(20));
        page.FindAll("button").First(b => b.TextContent.Contains("Send")).Click();
        // The end event's body is expected to carry the entered value.
        await Until(() => server.State.Events.Any(e => e.Kind == "RegisterEndWorkflowEvent" && e.Body.Contains("Grace")));
        // The taker's end finishes the handover on the server.
        await Until(() => server.State.Executions.Single().Finished != null);
        await DisposeAsync();
    }
}
