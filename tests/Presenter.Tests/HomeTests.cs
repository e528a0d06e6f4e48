/*
 * Builds the home screen of a logged-in client for these tests and for ExecutionTests, and checks
 * the menu, search and icon caching. Home assembles the presenter and view model, renders them and
 * waits for HomeStarted. Bridge reads the runtime session stored at login. Workflow makes the
 * smallest publishable workflow, whose entry point leads straight to the end.
 */
using ElbeRix.Flow.Client.Presenter.Composition;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Home;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Icons;
using ElbeRix.Flow.Client.Presenter.Sync;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Engine.Model;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Presenter.Tests;

/// <summary>
/// xUnit gives this class its own ServerFixture, shared by its tests.
/// </summary>
public class HomeTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// The home screen of the logged-in client, shown and started the way the host shows it.
    /// </summary>
    public static async Task<HomeViewModel> Home(Client client, HomeViewBridge bridge)
    {
        var strings = new HomeViewStrings(client.Translations);
        // The preferences updater takes the server address stored at login. Without it, reading
        // FlowClient fails, so Home must follow LogIn.
        var presenter = new HomeViewPresenter(bridge, new DispatchingHomeViewMutator(bridge, client.Errors),
            new CompositeCommandDecorator([new CommandMutexDecorator()]), client.Device,
            CommonComposition.CreatePreferencesUpdater(client.Device, client.Device, new Device.NoScanner(), client.Device,
                client.State.ReadFlowServerContact().Otherwise(() => null).FlowClient.ServerAddress,
                new HttpAuthenticationProvider(client.Authentication, client.Authentication), client.Device), null,
            new OfflineSyncTimer(client.Device, new OfflineTimer(TimeSpan.FromMinutes(10)), new OfflineAttentionInvoker(bridge)),
            new DeepLinkService(client.Device), strings, client.Device, new LoggingOutState());
        var home = new HomeViewModel(presenter, strings, new MenuDisclosureStateContainer(), new StartedExecutionState(), new HomeTransitionState(), client.Device);
        var started = false;
        home.HomeStarted += (_, _) => started = true;
        // OnRendered starts the presenter, and Home returns only after HomeStarted. Callers read
        // Menus right after, relying on this wait.
        home.OnRendered();
        await Device.Until(() => started);
        return home;
    }

    public static HomeViewBridge Bridge(Client client)
    {
        var session = client.State.ReadRuntimeSession().Otherwise(() => null);
        // Each call makes a new saver over the stored runtime session.
        return new HomeViewBridge(session, new ExceptionCatcher(), client.Device, new ExecutionRuntimeSessionSaver(client.State, session), client.Device, null);
    }

    public static FlowWorkflow Workflow(string name)
    {
        var workflow = new FlowWorkflow(name, false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        start.Connection = new Connection(new EndStep(workflow, [], Guid.Empty, Guid.Empty, null));
        return workflow;
    }

    [Fact]
    public async Task ShowsTheMenuAndFindsItsWorkflows()
    {
        await server.Publish(Workflow("Vacation request"));
        await server.Publish(Workflow("Expense report"));
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));

        var home = await Home(client, Bridge(client));

        var menu = Assert.Single(home.Menus);
        // The titles are sorted before comparing, so the order in which the menu lists them
        // doesn't matter.
        Assert.Equal(["Expense report", "Vacation request"], menu.Items.Select(i => i.Title).Order());
        // The lower-case query must find exactly one item, "Vacation request".
        Assert.Equal("Vacation request", Assert.Single(home.SearchProvider.Search("vacation")).Title);
    }

    /// <summary>
    /// One object serves as both the cache and the underlying source; the source renders "name
    /// size", such as "star 16".
    /// </summary>
    private class Icons : IInMemoryCache<string>, IIconSource<string>
    {
        private readonly Dictionary<string, string> cached = new();
        public IMaybe<string> Get(string key) => cached.GetOrNone(key);
        public string Put(string key, string value) => cached[key] = value;
        public void Clear(string key) => cached.Remove(key);
        public string Get(string iconString, int sideLength) => $"{iconString} {sideLength}";
    }

    [Fact]
    public void CachesEachSizeOfAnIconOnItsOwn()
    {
        var icons = new Icons();
        var source = new CachingIconSource<string>(icons, icons);
        // A cache keyed only by the icon name would answer the 48 request with "star 16". The
        // expected list rules that out, and the third call still gets "star 16".
        Assert.Equal(["star 16", "star 48", "star 16"], new[] { 16, 48, 16 }.Select(size => source.Get("star", size)));
    }
}
