/*
 * Supplies what the presenter tests run on. ServerFixture is an HTTPS server with one user and a
 * folder of workflow files. Device implements the host's services with in-memory stores, no
 * camera, NFC or scanner, and a record of messages. Client builds the client context, application
 * state and app bridge over one Device. Tests await Client.Start before using State,
 * Authentication or App, and read Device.Messages to see dialogs and caught exceptions.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Presenter.Tests;

/// <summary>
/// The Flow server stand-in on 127.0.0.1 with one user and a folder of workflow files, over https
/// with the test certificate (the client downloads workflows over https).
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    /// <summary>
    /// Created in InitializeAsync and disposed in DisposeAsync; Address and State are usable only
    /// in between.
    /// </summary>
    private WebApplication server;

    public string Address { get; private set; }

    /// <summary>
    /// A new temporary folder per fixture instance. The server is given it at start, and Publish
    /// writes into it.
    /// </summary>
    public string WorkflowFolder { get; } = Directory.CreateTempSubdirectory("flow-workflows").FullName;

    public FlowServerState State => server.Services.GetRequiredService<FlowServerState>();

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system pick a free port, so the real address is known only
        // after start. The arguments also set the certificate file and password, and one user
        // login with its password.
        server = FlowServerStandIn.Create(["--urls", "https://127.0.0.1:0", "--Kestrel:Certificates:Default:Path", TestCertificate.PfxPath,
            "--Kestrel:Certificates:Default:Password", TestCertificate.Password, "--Users:0:Login=anna", "--Users:0:Password=secret",
            "--WorkflowFolder", WorkflowFolder]);
        await server.StartAsync();
        // With one URL configured, First returns the bound https address the tests connect to.
        Address = server.Urls.First();
    }

    /// <summary>
    /// Saves the workflow as the stand-in's file; the client downloads it from there.
    /// </summary>
    public async Task Publish(FlowWorkflow workflow)
    {
        // Packs the workflow to JSON with the engine's type converters and compact type fields.
        // The file is named after the workflow's identity plus ".json".
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        File.WriteAllText(Path.Combine(WorkflowFolder, workflow.Identity + ".json"), await packing.Writer.WriteManual(workflow, packing));
    }

    public async Task DisposeAsync() => await server.DisposeAsync();
}

/// <summary>
/// What the host program hands the presenters: the device (no camera, NFC or scanner), dialogs it
/// records, a UI thread that runs at once and in-memory stores.
/// </summary>
public class Device : ICameraScannerService, INfcReaderService, IAppConfigurationService, IUIThreadRunner, IDialogViewer,
    IPreferencesStore, IClientSecureStorage, IPushTokenService, IExceptionCaughtLogger, IRequestCredentialViewer,
    ElbeRix.Flow.Client.Presenter.DeepLink.IDeepLinkUrlDecoder, IOnlinenessStatusProvider, IPreferences, IThiefViewer, IAuthenticationCallbackHandler,
    ElbeRix.Flow.Client.Presenter.Impl.ILogoStore, ElbeRix.Flow.Client.Presenter.Login.IWebLinkHandlingService,
    IPreferenceKeyCollection, ILockedPreferencesWriter, ElbeRix.Flow.Client.Presenter.ViewModels.Misc.ITextMeasurerProvider,
    ElbeRix.Flow.Client.Presenter.Shared.Typography.ITextMeasurer
{
    /// <summary>
    /// Returns this device for every context and row-height mode, so all text is measured by the
    /// two methods below.
    /// </summary>
    public ElbeRix.Flow.Client.Presenter.Shared.Typography.ITextMeasurer GetTextMeasurer(
        ElbeRix.Flow.Client.Presenter.ViewModels.Misc.TextMeasurerContext context, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowHeight rowHeightMode) => this;
    public Task Setup() => Task.CompletedTask;
    /// <summary>
    /// A column's width is eight per character of its longest text, and zero for an empty column:
    /// "ab" and "abcd" give 32.
    /// </summary>
    public ValueTask<Dictionary<int, int>> MeasureWidths(Dictionary<int, List<string>> textsByColumn) =>
        ValueTask.FromResult(textsByColumn.ToDictionary(c => c.Key, c => c.Value.Select(t => t.Length * 8).DefaultIfEmpty(0).Max()));
    /// <summary>
    /// Every text is 20 high, whatever its width, wrapping or line limit.
    /// </summary>
    public int MeasureHeight(string text, int width, bool wrapText, int maxLines) => 20;
    /// <summary>
    /// Each preference key is its own property name, so all keys are distinct.
    /// </summary>
    public string AutoReloadKey => nameof(AutoReloadKey);
    public string KeyboardCompatibilityKey => nameof(KeyboardCompatibilityKey);
    public string LanguageKey => nameof(LanguageKey);
    public string KeepAliveKey => nameof(KeepAliveKey);
    public string ErrorVibrateKey => nameof(ErrorVibrateKey);
    public string ErrorSoundKey => nameof(ErrorSoundKey);
    public string CheckpointSoundKey => nameof(CheckpointSoundKey);
    public string CameraGpsPositionKey => nameof(CameraGpsPositionKey);
    public string ShowWorkflowAnimationsKey => nameof(ShowWorkflowAnimationsKey);
    public string AutoFocusInputFieldKey => nameof(AutoFocusInputFieldKey);
    public string StaticTextFocusableKey => nameof(StaticTextFocusableKey);
    public string FullscreenModeKey => nameof(FullscreenModeKey);
    public string NumberOfGridRowsKey => nameof(NumberOfGridRowsKey);
    public string SuffixKey => nameof(SuffixKey);
    public string WedgeListenerModeKey => nameof(WedgeListenerModeKey);
    public string UserStepExpandedPerDefaultKey => nameof(UserStepExpandedPerDefaultKey);
    public string ScrollBarSizeKey => nameof(ScrollBarSizeKey);
    public string PerformanceMeasurementModeKey => nameof(PerformanceMeasurementModeKey);
    public string MachineStepConnectionTimeoutKey => nameof(MachineStepConnectionTimeoutKey);
    public void SetLockedPreferenceKeys(string serverId, IEnumerable<string> preferencesKeys) { }
    public ValueTask SaveLogo(Func<Stream, ValueTask> writer) => ValueTask.CompletedTask;
    /// <summary>
    /// Reports a logo as present even though SaveLogo stores nothing.
    /// </summary>
    public bool ContainsLogo() => true;
    public void ClearLogo() { }
    public IMaybe<WebLinkInfo> GetWebLinkInfo() => Actually.No<WebLinkInfo>();
    public void ShowThief() => Messages.Add("thief");
    public void HandleAuthenticationResult(string url) { }
    public void Cancel(IMaybe<string> message) { }
    /// <summary>
    /// Settable so a test can change the reported connectivity. WaitConnection returns at once
    /// either way.
    /// </summary>
    public bool Online { get; set; } = true;
    public bool IsOnline() => Online;
    public ValueTask WaitConnection(CancellationToken token) => ValueTask.CompletedTask;
    public string LanguageCode => "en";
    public string Suffix => "";
    public bool ReloadMenuAutomatically => false;
    public bool KeyboardCompatibility => false;
    public bool KeepAlive => false;
    public bool ErrorVibrate => false;
    public bool ErrorSound => false;
    public bool CheckpointSound => false;
    public bool CameraGpsPosition => false;
    public bool ShowWorkflowAnimations => false;
    public bool AutoFocusInputField => false;
    public bool StaticTextFocusable => false;
    public bool FullscreenMode => false;
    public bool UserStepExpandedPerDefault => true;
    public bool PerformanceMeasurementMode => false;
    public int NumberOfGridRows => 10;
    public int WedgeListenerMode => 0;
    public int ScrollBarSize => 0;
    public int MachineStepConnectionTimeout => 30;

    /// <summary>
    /// Shared by the preference getters and setters and by the secure-storage entries, so an id
    /// written through one is read through the other.
    /// </summary>
    private readonly Dictionary<string, object> values = new();
    /// <summary>
    /// Collects message dialog texts, caught exception messages and "thief" entries in call order,
    /// for assertions.
    /// </summary>
    public List<string> Messages { get; } = new();

    public bool IsCameraScannerAvailable() => false;
    public Task<IMaybe<string>> TryScan(CameraScanOverlay overlay) => Task.FromResult(Actually.No<string>());
    public bool IsNfcReaderAvailable() => false;
    public Task<IMaybe<string>> TryRead(IMaybe<string> userInfoMessage) => Task.FromResult(Actually.No<string>());
    public IMaybe<string> GetServerUrl() => Actually.No<string>();
    public IMaybe<string> GetUserName() => Actually.No<string>();
    /// <summary>
    /// Runs the action on the calling thread at once, so the UI work is done when Run returns.
    /// </summary>
    public void Run(Action action) => action();
    /// <summary>
    /// The detail text is appended with no separator, and the continuation is not started.
    /// </summary>
    public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation) => Messages.Add(message + detailText.Otherwise(""));
    /// <summary>
    /// Always takes the positive action, as if the user confirmed; the negative action never runs.
    /// </summary>
    public void ShowQuestionDialog(string title, string message, bool cancelable, string positiveText, string negativeText,
        Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true) => onPositiveAction();
    /// <summary>
    /// A missing key gives no value. A key stored with another type throws on the cast, as GetInt
    /// would on a key written by PutString.
    /// </summary>
    private IMaybe<T> Get<T>(string key) => values.TryGetValue(key, out var v) ? ((T)v).ToSome() : Actually.No<T>();
    public IMaybe<string> GetString(string key) => Get<string>(key);
    public void PutString(string key, string value) => values[key] = value;
    public IMaybe<bool> GetBool(string key) => Get<bool>(key);
    public void PutBool(string key, bool value) => values[key] = value;
    public IMaybe<IEnumerable<string>> GetStrings(string key) => Get<IEnumerable<string>>(key);
    /// <summary>
    /// Stores a list copy, so later changes to the passed sequence do not alter the stored value.
    /// </summary>
    public void PutStrings(string key, IEnumerable<string> value) => values[key] = value.ToList();
    public IMaybe<int> GetInt(string key) => Get<int>(key);
    public void PutInt(string key, int value) => values[key] = value;
    /// <summary>
    /// Removing an id that is not present does nothing.
    /// </summary>
    public ValueTask DeleteEntry(string id) { values.Remove(id); return ValueTask.CompletedTask; }
    public bool HasEntry(string id) => values.ContainsKey(id);
    public ValueTask AddEntry(string id, string value) { values[id] = value; return ValueTask.CompletedTask; }
    /// <summary>
    /// Throws KeyNotFoundException for an unknown id, and InvalidCastException when the entry holds
    /// something other than a string.
    /// </summary>
    public string ReadEntry(string id) => (string)values[id];
    public void SaveToken(string token) { }
    public Task TryUpdateDeviceToken() => Task.CompletedTask;
    public void Caught(Exception exception) => Messages.Add(exception.Message);
    public void ShowBasicForm() { }
    /// <summary>
    /// Maps each query key to its value: "?workflowID=abc" gives one entry, workflowID to abc.
    /// </summary>
    public Dictionary<string, string> DecodeUriQuery(Uri uri) =>
        System.Web.HttpUtility.ParseQueryString(uri.Query).AllKeys.ToDictionary(k => k, k => System.Web.HttpUtility.ParseQueryString(uri.Query)[k]);

    /// <summary>
    /// A wedge scanner that nobody holds: it is only there to register receivers with.
    /// </summary>
    public class NoScanner() : AbstractExternalScanner(new Device())
    {
        public override bool HasSettings => false;
        public override void EditSettings(object context) { }
        public override void EnableScanner() { }
        public override void DisableScanner() { }
        public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences) => default;
    }

    /// <summary>
    /// The PIN directory of the cloud service is not reached from the tests: it answers 404.
    /// </summary>
    public class NoPinDirectory : HttpMessageHandler
    {
        /// <summary>
        /// Answers every request with 404 without sending it anywhere.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.NotFound));
    }

    /// <summary>
    /// Waits until the condition holds (the presenters' commands run without being awaited).
    /// </summary>
    public static async Task Until(Func<bool> condition)
    {
        // Checks every 50 ms for at most 400 tries, about 20 seconds, then asserts once more, so a
        // condition that is still false fails the test.
        for (var i = 0; i < 400 && !condition(); i++) await Task.Delay(50);
        Assert.True(condition());
    }
}

/// <summary>
/// Joins the client the way the host program does: one client context and application state,
/// the app bridge over them, and the presenters of each screen.
/// </summary>
public class Client
{
    public Device Device { get; } = new();
    public Translations Translations { get; } = new("en");
    public FlowClientContext Context { get; }
    public ApplicationStateContainer State { get; private set; }
    public AuthenticationContainer Authentication { get; private set; }
    public AppBridge App { get; private set; }

    public Client()
    {
        // The same Device fills three of the factory's service parameters, and the storage factory
        // hands out a new in-memory storage on each call.
        Context = new FlowClientContextFactory("client", "en", "device-1", "tests", DeviceKind.Web, true, new WebChannelProvider(),
            Device, Device, Device, _ => new InMemoryStorage(), null, EncryptExternalCredential.NotEnforced).CreateContext();
    }

    /// <summary>
    /// A new dispatcher on every read. Its handlers report through Device, and the logout commands
    /// do nothing.
    /// </summary>
    public IErrorDispatcher Errors => new ErrorDispatcher(new ThiefConsequenceHandler(Device), new ErrorMessageConsequenceHandler(Device),
        new LoggedOutConsequenceHandler(Device, new ActionStartableCommand(() => { })),
        new LogOutAuthChallengeHandler(Device, new ActionStartableCommand(() => { }), () => ""));

    /// <summary>
    /// Must be awaited before State, Authentication or App are read; they stay null until then.
    /// </summary>
    public async Task<Client> Start()
    {
        State = await ApplicationStateContainer.Create(Context, new InMemoryStorage(), Device, Device);
        // Takes the state's runtime-session reader as a delegate rather than a session value.
        Authentication = new AuthenticationContainer(State.ReadRuntimeSession);
        // The factory builds a FlowClient for each address it is given, all on the one shared
        // context.
        App = new AppBridge(a => new FlowClient(a.Address, Context), State, State, Translations, Device, new ExceptionCatcher(),
            null, new LoginConfigHandler(), Authentication, new UserLoggedInState());
        return this;
    }
}
