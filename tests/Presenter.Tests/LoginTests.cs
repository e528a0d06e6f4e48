/*
 * Drives the login flow through the presenter layer against the shared test server. LogIn connects
 * a started Client and builds a login view model over a bridge and a mutator. It submits the user
 * name, waits for the transition to the credentials view, then submits the password on a view
 * model built from that transition's event data. The first test calls LogIn twice: a wrong
 * password must show one message, and the right one must create a session. It then logs out
 * through OpenIdLogoutInvoker with the nested LoggedOut host. The second test checks which
 * property change the login view model raises when the presenter sets the user name.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client;

namespace Presenter.Tests;

/// <summary>
/// xUnit hands the same ServerFixture to every test of this class, so all tests reach one server
/// address.
/// </summary>
public class LoginTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Connects, enters the user name on the login screen and the password on the credentials
    /// screen it leads to; true when the credentials screen moved on to the home screen.
    /// </summary>
    public static async Task<bool> LogIn(Client client, string address, string password)
    {
        await client.App.Connect(new FlowServerAddress(address));
        // The server contact is read from client.State only after Connect has finished. When the
        // state holds none, Otherwise gives the bridge null.
        var bridge = new LoginViewBridge(client.State, client.State.ReadFlowServerContact().Otherwise(() => null), new LoginConfigHandler(),
            client.Device, new ExceptionCatcher(), client.App, _ => { }, client.Authentication);
        // This bridge and mutator are reused by the credentials presenter below, so both screens
        // work through the same pair.
        var mutator = new DispatchingLoginViewMutator(bridge, client.Errors);
        var scanner = new Device.NoScanner();
        // Each call builds new presenter collaborators, such as the user id memory and the
        // logging-out state, so every LogIn starts from fresh login state on the same client.
        var login = new LoginViewModel(new LoginViewPresenter(bridge, mutator, new NonPersistentUserIdMemory(), new DeepLinkService(client.Device),
            null, new LoginStrings(client.Translations), scanner, new Receiver<AuthChallengeConsequence>(),
            new RequestCredentialService<FlowSession>(client.Authentication, client.Device, client.Device), client.Authentication.Clear,
            client.Device, client.Device, new LoggingOutState(), client.Device), client.Device);
        // The handler stores the event arguments; the wait ends once it has run, and the user id,
        // type and bearer it carries build the credentials presenter.
        TransitionToCredentialsViewEventArgs asked = null;
        login.TransitionedToCredentialsView += (_, e) => asked = e;
        login.UserName = "anna";
        login.Login.Execute(null);
        await Device.Until(() => asked != null);

        var credentials = new ExternalCredentialsViewModel(new CredentialsViewPresenter(asked.UserId, asked.Type, asked.Bearer, bridge, mutator, scanner), client.Device);
        var home = false;
        var canLogin = false;
        credentials.TransitionedToHomeView += (_, _) => home = true;
        // canLogin stays true after any CanLogin notification, because of the |=. The wait also
        // checks the current CanLogin, so a notification that disables login does not end it.
        credentials.PropertyChanged += (_, e) => canLogin |= e.PropertyName == nameof(credentials.CanLogin);
        credentials.CredentialEntries.Single().Password = password;
        // The view enables its sign-in button once told that login is possible.
        await Device.Until(() => canLogin && credentials.CanLogin);
        // Counting messages first lets the next wait end on either outcome: a home transition, or
        // a newly shown message such as the error for a wrong password. In the second case LogIn
        // returns false.
        var messages = client.Device.Messages.Count;
        credentials.Login();
        await Device.Until(() => home || client.Device.Messages.Count > messages);
        return home;
    }

    [Fact]
    public async Task WrongPasswordShowsTheErrorThenLogsInAndOut()
    {
        // One client serves both attempts, so the second LogIn connects again on the client that
        // just failed to sign in.
        var client = await new Client().Start();

        Assert.False(await LogIn(client, server.Address, "wrong"));
        Assert.Single(client.Device.Messages);
        Assert.True(await LogIn(client, server.Address, "secret"));
        // When no session exists, Otherwise yields "", so the assertion fails instead of throwing.
        Assert.Equal("anna", client.State.ReadRuntimeSession().Select(s => s.FlowSession.Login).Otherwise(""));

        var loggedOut = false;
        // The invoker starts LoggedOut's command, and loggedOut becomes true only after
        // client.App.Logout has completed.
        new OpenIdLogoutInvoker(client.App, new LoggedOut(client, () => loggedOut = true)).OnLogOut.Start();
        await Device.Until(() => loggedOut);
        Assert.True(client.State.ReadRuntimeSession().IsNone());
    }

    [Fact]
    public void ShowsTheUserNameThePresenterSets()
    {
        // The idle fake lets the view model be built without a working presenter; its second
        // argument is null.
        var login = new LoginViewModel(UICommandTests.Idle<ILoginViewPresenter>(), null);
        var changed = new List<string>();
        login.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        login.UpdateUserName("anna");
        Assert.Equal(["UserName"], changed);
    }

    /// <summary>
    /// The host's part of logging out: the app logs out, then the login screen shows.
    /// </summary>
    private class LoggedOut(Client client, Action done) : ILogOutInvoker
    {
        /// <summary>
        /// Every read of OnLogOut builds a new command. done runs only after Logout's task
        /// completes without throwing.
        /// </summary>
        public IStartableCommand OnLogOut => new ActionStartableCommand(async () => { await client.App.Logout(); done(); });
    }
}
