/*
 * Publishes a two-lane workflow to the shared server and logs a client in. It starts the workflow
 * from the home menu, waits for the first execution screen to go back to the previous view, then
 * reloads the menu until an inbox item appears. It opens that inbox with a freshly built
 * InboxPresenter, takes the single listed task, enters a name on a second screen and sends it. It
 * finishes by looking for the name in the server's recorded end events. Each wait is a
 * Device.Until on a flag that an event handler sets, and every handler is attached before the
 * action that raises its event.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Home;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Util;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Presenter.Tests;

/// <summary>
/// The ServerFixture instance is shared by every test in this class, so checks on server.State,
/// such as the single execution below, count whatever those tests leave behind.
/// </summary>
public class InboxTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Remembers no sort, search or day for any inbox.
    /// </summary>
    private class NoInboxMemory : IInboxStateMemory
    {
        /// <summary>
        /// Always answers with nothing remembered, so the presenter below opens the inbox with its
        /// own default sort, search and day.
        /// </summary>
        public IMaybe<InboxViewState> GetMemorizedState(Guid inboxId) => Actually.No<InboxViewState>();

        /// <summary>
        /// Drops whatever the presenter tries to store, so no state carries over between openings.
        /// </summary>
        public void PutMemorizedState(Guid inboxId, InboxViewState viewState) { }
    }

    [Fact]
    public async Task ListsAHandedOverExecutionAndTakesIt()
    {
        // The first lane starts and hands over; the second lane picks up, asks for a name and ends.
        var workflow = new FlowWorkflow("Relay", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        // The handover, pickup, user step and end are all put on the second lane through
        // Lanes.Last(); only the entry point is left without a Lane.
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var pickup = new PickupStep(workflow) { Lane = workflow.Lanes.Last() };
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, LocalizedTemplateString.FromString("en", "Name"), null,
                InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges)) { Lane = workflow.Lanes.Last() };
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() };
        // Publishes the name variable; the final assertion looks for the entered value in the body
        // of the end event.
        workflow.PublicProperties = [new PublicPropertyTemplate("name", new VariableUsage(WorkflowVariable.VariableType.Simple, ["name"]))];
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(pickup);
        pickup.Connection = new Connection(ask);
        // Send is the user step's only connection, so ClickDefaultUserStepButton below follows it
        // to the end step.
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Send"), TemplateString.Empty, end, true, false));
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        var bridge = HomeTests.Bridge(client);
        var home = await HomeTests.Home(client, bridge);

        var jobId = Guid.Empty;
        // Guid.Empty means "not yet"; the handler goes on before Click so a fast transition is not
        // missed.
        home.TransitionedToExecutionView += (_, e) => jobId = e.ExecutionId;
        home.Menus.Single().Items.Single(i => i.Title == "Relay").Click();
        await Device.Until(() => jobId != Guid.Empty);
        var first = await new ExecutionTests(server).Screen(client, jobId);
        var handedOver = false;
        first.TransitionedToPreviousView += (_, _) => handedOver = true;
        // The first screen leaves for the previous view once the handover has taken the execution
        // away.
        await Device.Until(() => handedOver);
        // Still exactly one execution on the server: the handover moves it and does not create a
        // second one.
        Assert.Single(server.State.Executions);

        var menuUpdated = false;
        home.MenuUpdated += (_, _) => menuUpdated = true;
        home.ReloadCommand.Execute(null);
        // Match(_ => false, _ => true) is true only for the second kind of menu item, the inbox;
        // workflow entries such as Relay give false.
        await Device.Until(() => menuUpdated && home.Menus.Single().Items.Any(i => i.Actual.Match(_ => false, _ => true)));
        var inboxItem = home.Menus.Single().Items.Single(i => i.Actual.Match(_ => false, _ => true));
        var openedInbox = Guid.Empty;
        home.TransitionedToInboxView += (_, e) => openedInbox = e.InboxId;
        inboxItem.Click();
        await Device.Until(() => openedInbox != Guid.Empty);

        // The item was picked by the same second-case test, so this Match never yields null here.
        var inbox = inboxItem.Actual.Match(_ => null, i => i);
        // Built directly with NoInboxMemory, so no remembered filter can hide the task;
        // client.Device fills two separate dependencies.
        var presenter = new InboxPresenter(bridge, new DispatchingHomeViewMutator(bridge, client.Errors), new DateTimeStrings(client.Translations),
            new InboxStrings(client.Translations), new NoInboxMemory(), inbox.ToSome(), client.Device, client.Device);
        var inboxView = new InboxViewModel(presenter, new HomeTransitionState());
        await Device.Until(() => inboxView.Items.Count == 1);
        var task = inboxView.Items.Single();
        Assert.Equal("Relay", task.Title);
        var takenJob = Guid.Empty;
        inboxView.TransitionedToExecution += (_, e) => takenJob = e.ExecutionId;
        task.Click();
        // Also stops on any device message, so a failed take ends the wait at once, and the next
        // line then reports it.
        await Device.Until(() => takenJob != Guid.Empty || client.Device.Messages.Count > 0);
        Assert.Empty(client.Device.Messages);

        var second = await new ExecutionTests(server).Screen(client, takenJob);
        var done = false;
        second.TransitionedToPreviousView += (_, _) => done = true;
        await Device.Until(() => second.UserStepViewModel.IsSome());
        // Safe to unwrap with a null fallback only because the line above waited for IsSome.
        var step = second.UserStepViewModel.Otherwise(() => null);
        // Single throws unless the step shows exactly one text input, the name field.
        step.Rows.SelectMany(r => r.Controls).OfType<TextInputViewModel>().Single().Value = "Grace";
        step.ClickDefaultUserStepButton();
        // The second screen goes back to the previous view once Send has reached the end step.
        await Device.Until(() => done);

        // The first lane's end is registered at the handover, the second's with the name given.
        Assert.Contains(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == workflow.Identity && e.Body.Contains("Grace"));
    }
}
