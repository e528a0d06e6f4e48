using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Locale;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Login;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Unconnected;
using ElbeRix.Flow.Client.SharedWebComponents.Persistence;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Web.Svgs;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;

namespace WebClient.Tests;

/// <summary>The Flow server stand-in on 127.0.0.1 with one user.</summary>
public sealed class Server : IAsyncLifetime
{
    private WebApplication _app;

    public string Address => _app.Urls.First();

    public async Task InitializeAsync()
    {
        _app = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--Users:0:Login=anna", "--Users:0:Password=secret"]);
        await _app.StartAsync();
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();
}

/// <summary>
/// The sign-in pages joined by 043's view injector as the example host joins them; dialogs are recorded.
/// </summary>
public class SignInTests(Server server) : BunitContext, IClassFixture<Server>, IDialogViewer, IOnlinenessStatusProvider,
    IPreferencesStorage, IClientSecureStorage
{
    private readonly List<string> _messages = [];
    private readonly Dictionary<string, byte[]> _preferences = [];
    private readonly Dictionary<string, string> _secrets = [];

    public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation) => _messages.Add(message);

    public void ShowQuestionDialog(string title, string message, bool cancelable, string positiveText, string negativeText,
        Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true) => onPositiveAction();

    public bool IsOnline() => true;

    public ValueTask WaitConnection(CancellationToken token) => ValueTask.CompletedTask;

    public void WritePreference(string id, Action<Stream> writer)
    {
        var stream = new MemoryStream();
        writer(stream);
        _preferences[id] = stream.ToArray();
    }

    public Stream ReadPreference(string id) => new MemoryStream(_preferences[id]);

    public bool HasPreference(string id) => _preferences.ContainsKey(id);

    public ValueTask AddEntry(string id, string value)
    {
        _secrets[id] = value;
        return ValueTask.CompletedTask;
    }

    public ValueTask DeleteEntry(string id)
    {
        _secrets.Remove(id);
        return ValueTask.CompletedTask;
    }

    public bool HasEntry(string id) => _secrets.ContainsKey(id);

    public string ReadEntry(string id) => _secrets[id];

    [Fact]
    public async Task ConnectsAndSignsInWithAWrongThenTheRightPassword()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        Services.AddHttpClient();
        Services.AddSingleton<INavigationManager, CustomNavigationManager>();
        Services.AddSingleton<IViewInjector, ViewInjectorManager>();
        Services.AddSingleton<ILoginLogoHelper>(new LoginLogoHelper(new FlowIcons()));
        Services.AddTransient<IUnconnectedView>(p => new UnconnectedViewModel(p.GetService<IViewInjector>().CreateUnconnectedViewPresenter()));
        Services.AddTransient<ILoginView>(p => new LoginViewModel(p.GetService<IViewInjector>().CreateLoginViewPresenter(), this));
        Services.AddTransient<ICredentialsView>(p => new ExternalCredentialsViewModel(p.GetService<IViewInjector>().CreateExternalCredentialsViewPresenter(), this));
        var navigation = Services.GetRequiredService<INavigationManager>();
        var browser = new BrowserCallbackHandler(new SingleSubscriber<OpenUrlInfo>(), new AuthenticationState());
        var js = JSInterop.JSRuntime;
        var injector = await ViewInjector.Create(true, Services.GetService<IHttpClientFactory>(), navigation, new InMemoryStorage(),
            new PreferenceStore(this), this, this, this, new LinkService(navigation), null, new ThiefMemoryState(),
            new AuthenticationNavigationManager(browser, Services.GetService<NavigationManager>(), js), browser, null, null, js,
            new AppConfigurationService(new ConfigurationBuilder().Build()), new StartedExecutionState(), "device", new WebSqlLitePlatform(),
            new UserLoggedInState(), new ExecuteOnlyState(), new WebLinkState(Actually.No<ExecutionWebLink>()), new GridColumnSizingCacheService(),
            new CultureThreadHandler(), new SuitcaseStatusManager(new UIThreadRunner()), this, Services.GetService<MudBlazor.IDialogService>(), new WalkLogger());
        ((ViewInjectorManager)Services.GetService<IViewInjector>()).Set(injector);
        var uri = Services.GetService<NavigationManager>();

        var unconnected = Render<Unconnected>();
        Assert.True(unconnected.Find("button").HasAttribute("disabled"));
        unconnected.Find("input").Input(server.Address);
        unconnected.Find("button").Click();
        unconnected.WaitForAssertion(() => Assert.EndsWith("/login", uri.Uri), TimeSpan.FromSeconds(20));

        var login = Render<Login>();
        login.WaitForAssertion(() => login.Find("input").Input("anna"), TimeSpan.FromSeconds(20));
        login.FindAll("button").First(b => b.TextContent.Contains("Sign in")).Click();
        login.WaitForAssertion(() => Assert.EndsWith("/credentials", uri.Uri), TimeSpan.FromSeconds(20));

        var credentials = Render<ExternalCredentials>();
        credentials.Find("input[type=password]").Input("wrong");
        credentials.FindAll("button").First(b => b.TextContent.Contains("Sign in")).Click();
        credentials.WaitForAssertion(() => Assert.Contains(_messages, m => m.Contains("Invalid user name or password")), TimeSpan.FromSeconds(20));
        credentials.Find("input[type=password]").Input("secret");
        credentials.FindAll("button").First(b => b.TextContent.Contains("Sign in")).Click();
        credentials.WaitForAssertion(() => Assert.Equal(uri.BaseUri, uri.Uri), TimeSpan.FromSeconds(20));
    }
}
