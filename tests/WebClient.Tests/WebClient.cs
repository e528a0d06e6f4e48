/*
 * Server starts a local https web app with one configured user and two temporary folders, and
 * publishes a workflow by writing it packed as JSON into the workflow folder. WebClientContext is
 * a bUnit context that also acts as the client's dialog viewer, onlineness provider, preference
 * storage and secure storage, keeps all of it in memory and answers every question dialog
 * positively. SignIn has to run first in each test: it registers the services, builds the
 * ViewInjector the tests use as Injector, and then drives the Unconnected, Login and
 * ExternalCredentials pages against the Server's address. Until polls a condition for the waits
 * bUnit cannot express.
 */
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

using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared.Display;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Utilities;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;
namespace WebClient.Tests;

/// <summary>
/// The Flow server stand-in on 127.0.0.1 with one user and a folder of workflows, over https with the test
/// certificate.
/// </summary>
public sealed class Server : IAsyncLifetime
{
    /// <summary>
    /// Null until InitializeAsync, so Address, State and DisposeAsync need it to have run.
    /// </summary>
    private WebApplication _app;

    public string Address => _app.Urls.First();

    /// <summary>
    /// Each Server instance gets its own new temporary folder, whose path is passed to the app at
    /// startup.
    /// </summary>
    public string WorkflowFolder { get; } = Directory.CreateTempSubdirectory("flow-workflows").FullName;

    public string TreasureFolder { get; } = Directory.CreateTempSubdirectory("flow-treasures").FullName;

    /// <summary>
    /// Resolved from the running app's services on each access; tests read executions and events
    /// from it.
    /// </summary>
    public FlowServerState State => _app.Services.GetRequiredService<FlowServerState>();

    public async Task InitializeAsync()
    {
        // Arguments are in command-line configuration form; Users:0 sets the single user's login
        // and password, and the certificate path and password come from the shared test
        // certificate.
        _app = FlowServerStandIn.Create(["--urls", "https://127.0.0.1:0", "--Kestrel:Certificates:Default:Path", Client.Tests.TestCertificate.PfxPath,
            "--Kestrel:Certificates:Default:Password", Client.Tests.TestCertificate.Password, "--Users:0:Login=anna", "--Users:0:Password=secret",
            "--WorkflowFolder", WorkflowFolder, "--TreasureFolder", TreasureFolder]);
        await _app.StartAsync();
    }

    /// <summary>
    /// The file name is the workflow identity plus .json, so publishing the same workflow again
    /// overwrites its file.
    /// </summary>
    public async Task Publish(FlowWorkflow workflow)
    {
        // Built with the same writer, resolver and type fields as EngineHost.CreatePackingContext.
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        File.WriteAllText(Path.Combine(WorkflowFolder, workflow.Identity + ".json"), await packing.Writer.WriteManual(workflow, packing));
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();
}

/// <summary>
/// The web client's pages and services joined by 043's view injector as the example host joins them;
/// dialogs are recorded.
/// </summary>
public abstract class WebClientContext(Server server) : BunitContext, IDialogViewer, IOnlinenessStatusProvider,
    IPreferencesStorage, IClientSecureStorage
{
    /// <summary>
    /// Every message dialog's text lands here; SignIn looks in it for the invalid-login message.
    /// </summary>
    protected readonly List<string> Messages = [];

    /// <summary>
    /// Null until SignIn assigns it.
    /// </summary>
    protected ViewInjector Injector { get; private set; }

    /// <summary>
    /// bUnit's NavigationManager: Uri.Uri is the current address and Uri.BaseUri the home address
    /// the pages return to.
    /// </summary>
    protected NavigationManager Uri => Services.GetService<NavigationManager>();

    private readonly Dictionary<string, byte[]> _preferences = [];
    private readonly Dictionary<string, string> _secrets = [];

    public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation) => Messages.Add(message);

    /// <summary>
    /// The positive action runs at once and the negative one never, whatever the question.
    /// </summary>
    public void ShowQuestionDialog(string title, string message, bool cancelable, string positiveText, string negativeText,
        Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true) => onPositiveAction();

    /// <summary>
    /// Tests set it to false to make the client treat itself as offline.
    /// </summary>
    protected bool Online { get; set; } = true;

    public bool IsOnline() => Online;


    /// <summary>
    /// Returns at once even while Online is false.
    /// </summary>
    public ValueTask WaitConnection(CancellationToken token) => ValueTask.CompletedTask;

    public void WritePreference(string id, Action<Stream> writer)
    {
        // Each write gets a fresh stream; ToArray copies all written bytes regardless of position,
        // and a later write with the same id replaces them.
        var stream = new MemoryStream();
        writer(stream);
        _preferences[id] = stream.ToArray();
    }

    /// <summary>
    /// Each read gets its own stream over the stored bytes; an unknown id throws
    /// KeyNotFoundException from the dictionary.
    /// </summary>
    public Stream ReadPreference(string id) => new MemoryStream(_preferences[id]);

    public bool HasPreference(string id) => _preferences.ContainsKey(id);

    /// <summary>
    /// Adding an existing id replaces its value.
    /// </summary>
    public ValueTask AddEntry(string id, string value)
    {
        _secrets[id] = value;
        return ValueTask.CompletedTask;
    }

    public ValueTask DeleteEntry(string id)
    {
        // Removing an unknown id does nothing.
        _secrets.Remove(id);
        return ValueTask.CompletedTask;
    }

    public bool HasEntry(string id) => _secrets.ContainsKey(id);

    /// <summary>
    /// Throws KeyNotFoundException for an id never added or already deleted.
    /// </summary>
    public string ReadEntry(string id) => _secrets[id];

    /// <summary>Waits (up to 30 s) until the condition holds.</summary>
    protected static async Task Until(Func<bool> condition)
    {
        // At most 300 checks 100 ms apart, about 30 s; the condition is checked once more after
        // the loop, so one that turns true during the last delay still passes.
        for (var i = 0; i < 300 && !condition(); i++)
        {
            await Task.Delay(100);
        }

        // A condition that is still false here fails the test through this assertion.
        Assert.True(condition());
    }

    /// <summary>Connects (an empty address leaves Connect disabled) and signs in, a wrong password first.</summary>
    protected async Task SignIn()
    {
        // Loose mode lets JavaScript calls that no test set up return default values instead of
        // failing.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        Services.AddHttpClient();
        // Every registration has to come before the first service is resolved below, because
        // bUnit's provider is built then and takes no more registrations.
        Services.AddSingleton<INavigationManager, CustomNavigationManager>();
        Services.AddSingleton<IViewInjector, ViewInjectorManager>();
        Services.AddSingleton<ILoginLogoHelper>(new LoginLogoHelper(new FlowIcons()));
        Services.AddTransient<IUnconnectedView>(p => new UnconnectedViewModel(p.GetService<IViewInjector>().CreateUnconnectedViewPresenter()));
        Services.AddTransient<ILoginView>(p => new LoginViewModel(p.GetService<IViewInjector>().CreateLoginViewPresenter(), this));
        Services.AddTransient<ICredentialsView>(p => new ExternalCredentialsViewModel(p.GetService<IViewInjector>().CreateExternalCredentialsViewPresenter(), this));
        Services.AddSingleton(new ExecuteOnlyState());
        // These factories read Injector when first resolved, by which time the ViewInjector.Create
        // call below has assigned it.
        Services.AddSingleton(_ => Injector.CreateUserStepExpandedProvider());
        Services.AddSingleton(_ => Injector.CreateGridRowPerPageProvider());
        Services.AddTransient(_ => Injector.CreateExecutionStrings());
        Services.AddTransient(_ => Injector.CreateGridStrings());
        Services.AddTransient(_ => Injector.CreateDatePickerStrings());
        Services.AddTransient(_ => Injector.CreateDateTimeStrings());
        Services.AddTransient(_ => Injector.CreateDialogStrings());
        Services.AddTransient(_ => Injector.CreateHomeViewStrings());
        Services.AddTransient(_ => Injector.CreateInboxStrings());
        // The context itself is the dialog viewer, so dialogs from components end up in Messages
        // or run their positive action.
        Services.AddSingleton<IDialogViewer>(this);
        Services.AddSingleton<IColorHelper, ColorHelper>();
        Services.AddSingleton<IColorMixer, ColorMixer>();
        Services.AddSingleton<FlowIcons>();
        Services.AddSingleton<IIconSvgHelper, IconSvgHelper>();
        Services.AddSingleton(p => new WindowSizeManagerService(p.GetService<Microsoft.JSInterop.IJSRuntime>()));
        Services.AddSingleton(p => new KeyEventService(p.GetService<Microsoft.JSInterop.IJSRuntime>()));
        Services.AddSingleton(p => new FocusManager(p.GetService<Microsoft.JSInterop.IJSRuntime>()));
        Services.AddSingleton(p => new ShowBlobImageService(p.GetService<Microsoft.JSInterop.IJSRuntime>()));
        Services.AddSingleton(p => new TextAreaResizerService(p.GetService<Microsoft.JSInterop.IJSRuntime>()));
        Services.AddSingleton<ITextMeasurerProvider>(p => new WebTextMeasurerProvider(p.GetService<Microsoft.JSInterop.IJSRuntime>()));
        Services.AddSingleton<IScreenWidthProvider, ScreenWidthProvider>();
        Services.AddSingleton<HomeTransitionState>();
        Services.AddSingleton<GridCalculatedSizeState>();
        Services.AddSingleton<IColumnSizeLookup>(_ => ColumnWebSizeLookup.WebSizeLookup(1f));
        Services.AddSingleton<GridColumnSizingCacheService>();
        Services.AddSingleton<IUserStepState, UserStepState>();
        Services.AddSingleton<ISubTaskItemState, SubTaskItemState>();
        Services.AddTransient<ExecutionFactory>();
        // First resolution from the provider; the registrations above are fixed from here on.
        var navigation = Services.GetRequiredService<INavigationManager>();
        var browser = new BrowserCallbackHandler(new SingleSubscriber<OpenUrlInfo>(), new AuthenticationState());
        var js = JSInterop.JSRuntime;
        // The test context itself is passed in several arguments and inside PreferenceStore, so
        // the storage and dialogs the injector uses can go through this class; the result is cast
        // to ViewInjector and then given to ViewInjectorManager, so the IViewInjector-based
        // registrations above resolve to it.
        Injector = (ViewInjector)await ViewInjector.Create(true, Services.GetService<IHttpClientFactory>(), navigation, new InMemoryStorage(),
            new PreferenceStore(this), this, this, this, new LinkService(navigation), null, new ThiefMemoryState(),
            new AuthenticationNavigationManager(browser, Services.GetService<NavigationManager>(), js), browser, null, null, js,
            new AppConfigurationService(new ConfigurationBuilder().Build()), new StartedExecutionState(), "device", new WebSqlLitePlatform(),
            new UserLoggedInState(), new ExecuteOnlyState(), new WebLinkState(Actually.No<ExecutionWebLink>()), new GridColumnSizingCacheService(),
            new CultureThreadHandler(), new SuitcaseStatusManager(new UIThreadRunner()), this, Services.GetService<IDialogService>(), new WalkLogger());
        ((ViewInjectorManager)Services.GetService<IViewInjector>()).Set(Injector);
        var unconnected = Render<Unconnected>();
        // With the address still empty, Connect starts disabled.
        Assert.True(unconnected.Find("button").HasAttribute("disabled"));
        // Entering the Server's https address enables Connect, which leads to the login page.
        unconnected.Find("input").Input(server.Address);
        unconnected.Find("button").Click();
        unconnected.WaitForAssertion(() => Assert.EndsWith("/login", Uri.Uri), TimeSpan.FromSeconds(20));

        var login = Render<Login>();
        // WaitForAssertion retries until the login input has rendered.
        login.WaitForAssertion(() => login.Find("input").Input("anna"), TimeSpan.FromSeconds(20));
        login.FindAll("button").First(b => b.TextContent.Contains("Sign in")).Click();
        login.WaitForAssertion(() => Assert.EndsWith("/credentials", Uri.Uri), TimeSpan.FromSeconds(20));

        var credentials = Render<ExternalCredentials>();
        // A first attempt with a wrong password has to surface the invalid-login text as a message
        // dialog.
        credentials.Find("input[type=password]").Input("wrong");
        credentials.FindAll("button").First(b => b.TextContent.Contains("Sign in")).Click();
        credentials.WaitForAssertion(() => Assert.Contains(Messages, m => m.Contains("Invalid user name or password")), TimeSpan.FromSeconds(20));
        credentials.Find("input[type=password]").Input("secret");
        credentials.FindAll("button").First(b => b.TextContent.Contains("Sign in")).Click();
        // A successful sign-in returns to the base URI.
        credentials.WaitForAssertion(() => Assert.Equal(Uri.BaseUri, Uri.Uri), TimeSpan.FromSeconds(20));
    }
}

/// <summary>
/// Runs SignIn alone, so its assertions make up the whole test.
/// </summary>
public class SignInTests(Server server) : WebClientContext(server), IClassFixture<Server>
{
    [Fact]
    public async Task ConnectsAndSignsInWithAWrongThenTheRightPassword() => await SignIn();
}
