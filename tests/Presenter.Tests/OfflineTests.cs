/*
 * Checks offline queueing in the presenter layer. A workflow is published whose handover and end
 * steps sit on an online-only lane. The client logs in and starts the workflow with the device
 * offline, and the execution lands in the session's queue instead of on the server. Once the
 * device is back online, a QueuedTransactionSender over the session's queue buckets delivers it.
 * The second test checks that an offline queue view presenter stops running status callbacks
 * through its UI thread runner once the web offline page has closed its queue view.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Engine.Model;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Presenter.Tests;

public class OfflineTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task StartsOfflineAndSendsTheQueueOnline()
    {
        // The first lane is offline only and the second online only. The handover and end steps
        // below are put on the last lane, while the entry point is given no lane here.
        var workflow = new FlowWorkflow("Offline form", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OfflineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() };
        // The path is entry point, then handover, then end.
        start.Connection = new Connection(handover);
        handover.Connection = new Connection(end);
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        var home = await HomeTests.Home(client, HomeTests.Bridge(client));
        // The session is read once after login and inspected after the offline run; Otherwise
        // gives null if there is none.
        var session = client.State.ReadRuntimeSession().Otherwise(() => null);

        // The device goes offline before the start, so the started execution can only be queued.
        client.Device.Online = false;
        var jobId = Guid.Empty;
        home.TransitionedToExecutionView += (_, e) => jobId = e.ExecutionId;
        // The menu item is found by the title given to the workflow above.
        home.Menus.Single().Items.Single(i => i.Title == "Offline form").Click();
        await Device.Until(() => jobId != Guid.Empty);
        var screen = await new ExecutionTests(server).Screen(client, jobId);
        var closed = false;
        screen.TransitionedToPreviousView += (_, _) => closed = true;
        // Closing the execution screen is the point at which the queue is checked.
        await Device.Until(() => closed);
        // There is one queue group and it holds items, while the server has recorded no execution.
        Assert.NotEmpty(session.GetQueueCopy().Groups.Single().Items);
        Assert.Empty(server.State.Executions);

        client.Device.Online = true;
        // The bridge gets a function, so the queue is read again on each call; every group id maps
        // to its bucket, or null when there is none.
        var sender = new QueuedTransactionSender(new QueueWorkerBridge(() =>
            session.GetQueueCopy().Groups.Select(g => session.GetQueueBucket(g.Id).Otherwise(() => null)).ToList()), client.Device);
        sender.Run();
        await Device.Until(() => server.State.Executions.Any());
        // Delivery must leave no queue errors behind.
        Assert.False(session.HasQueueErrors());
    }

    [Fact]
    public void AQueueViewThatHasUnenrolledNoLongerHearsTheQueue()
    {
        var runs = 0;
        var sender = new QueuedTransactionSender(null, null);
        // The UI thread runner fake only counts its calls, so runs shows whether the presenter
        // still reacts to the sender.
        var presenter = new OfflineQueueViewPresenter(null, null, null, "group", sender,
            ExecutionTests.Fake<IUIThreadRunner>.Of((_, _) => runs++));
        // the web client's offline page opens the queue view and closes it again
        var page = new OfflineViewModel(ExecutionTests.Fake<IOfflineViewPresenter>.Of((m, _) => m == "get_OnInitialize" ? new ActionStartableCommand(() => { }) : null), null, null, null);
        ((IOfflineView)page).InitializeQueueView(ExecutionTests.Fake<IOfflineQueueViewPresenter>.Of((m, a) =>
            m == "Enrol" ? presenter.Enrol((IOfflineQueueView)a[0]) : m == "get_OnInitialize" ? new ActionStartableCommand(() => { }) : null), null);
        // Closing the queue view must unenrol the presenter; runs is reset so that calls made
        // during setup do not count.
        page.ClosedQueueView();
        runs = 0;

        // This status change for the presenter's group must not reach the runner once the view is
        // closed.
        sender.QueueItemStatusChanged("group", "item", TransactionStatus.Sent);

        Assert.Equal(0, runs);
    }
}
