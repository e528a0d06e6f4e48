/*
 * Runs the deep-link flow end to end against the server fixture. A workflow is published, a client
 * logs in and reaches home, and a run-workflow link is registered with the deep link service. The
 * test class is also the home view: when the presenter asks it to confirm the link, it starts the
 * execution at once. The job it is then sent to is recorded and compared with the session's
 * running job for that workflow.
 */
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.HomeNav;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;

namespace Presenter.Tests;

public class DeepLinkTests(ServerFixture server) : IClassFixture<ServerFixture>, IHomeNavControllerView, IWalkLoggerService
{
    private IHomeNavControllerPresenter presenter;
    private Guid opened;

    public void Initialize(string userName, string serverName, bool hasOfflineWorkflows, ColorCode bannerColor, IExternalScanner externalScanner) { }
    public void UpdateOfflineVisibility(bool hasOfflineWorkflows) { }
    /// <summary>
    /// Answers the confirmation by running the start command directly, as if the user had accepted.
    /// </summary>
    public void StartWorkflowFromDeepLinkQuestion(DeepLinkEvent deepLinkEvent) => presenter.OnStartDeepLinkExecution.Run(deepLinkEvent);
    /// <summary>
    /// Records the job id. Guid.Empty means nothing has opened yet, which the wait below polls on.
    /// </summary>
    public void TransitionToExecutionView(Guid jobId) => opened = jobId;
    public void TransitionToLoginView() { }
    public ElbeRix.Flow.Engine.Runtime.IWalkLogger GetLoggerOrNull() => null;

    [Fact]
    public async Task ARunWorkflowLinkOpensItsWorkflow()
    {
        var workflow = HomeTests.Workflow("Linked");
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        await HomeTests.Home(client, HomeTests.Bridge(client));
        var session = client.State.ReadRuntimeSession().Otherwise(() => null);
        var links = new DeepLinkService(client.Device);
        // Register is expected to classify the link as a run-workflow link carrying the published
        // workflow's identity.
        Assert.Equal(DeepLinkType.AppLinkRunWorkflow, links.Register(new Uri($"ncflow://runworkflow?workflowID={workflow.Identity}")));

        // The bridge gets this test as its view, so transitions land in TransitionToExecutionView
        // above.
        var bridge = new HomeNavControllerBridge(session, new ExecutionRuntimeSessionSaver(client.State, session), new ExceptionCatcher(), this);
        presenter = new HomeNavControllerPresenter(bridge, new DispatchingHomeNavMutator(bridge, client.Errors), null, new Device.NoScanner(),
            links, new HomeNavControllerStrings(client.Translations), new ExternalStateService(client.Device));
        presenter.Enrol(this);
        presenter.OnInitialize.Start();
        presenter.OnDeeplinkCheck.Start();

        // The presenter's commands start without being awaited, so the test polls until a job id
        // is recorded.
        await Device.Until(() => opened != Guid.Empty);
        Assert.Equal(session.GetRunningJobIdByWorkflowId(workflow.Identity), opened);
    }
}
