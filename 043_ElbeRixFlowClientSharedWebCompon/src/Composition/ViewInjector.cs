/*
 * Builds the web client's object graph and then serves as the factory the views call for
 * presenters, view models and translated strings. A static async factory creates preferences, OIDC
 * login and refresh handling, the remote client context and the persisted application state, and
 * passes them to a private constructor. That constructor wires the app bridge, the authentication
 * objects, the queued transaction sender and the preference services. Later requests read the
 * current runtime session or server contact from the ApplicationStateContainer and build their
 * objects against it. Bridges and fullscreen presenters sit in ReuseProxy fields keyed by sitting,
 * server address or control instance id. Navigation to the unconnected, login, home and execution
 * routes goes through the INavigationManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Cloud;
using ElbeRix.Flow.Client.Presenter.Composition;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Authentication;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
using ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Impl.Home;
using ElbeRix.Flow.Client.Presenter.Impl.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl.HomeNav;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Impl.Preferences;
using ElbeRix.Flow.Client.Presenter.Impl.Unconnected;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Sync;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Queue2;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Locale;
using ElbeRix.Flow.Client.SharedWebComponents.Persistence;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using IdentityModel.OidcClient;
using SkiaSharp;
using Syncfusion.Licensing;
using ElbeRix.Flow.Client.Presenter.Impl.Preferences.DefaultsProvider;
using MudBlazor;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using Console = System.Console;
using DateTimeStrings = ElbeRix.Flow.Client.Presenter.Impl.DateTimeStrings;
using DatePickerStrings = ElbeRix.Flow.Client.Presenter.Impl.DatePickerStrings;

namespace ElbeRix.Flow.Client.SharedWebComponents.Composition
{
    public partial class ViewInjector : IViewInjector
    {
        /// <summary>
        /// The flag set of control presenter modes this client is composed with.
        /// CreateControlPresenterFactory hands this one value to each ControlPresenterFactory it
        /// builds, so adding or removing a flag here changes the modes every such factory receives.
        /// </summary>
        private const ControlPresenterModes ControlMode =
            ControlPresenterModes.ListSelectionGrouped |
            ControlPresenterModes.Scanner |
            ControlPresenterModes.Camera |
            ControlPresenterModes.File |
            ControlPresenterModes.Signature |
            ControlPresenterModes.FileGallery |
            ControlPresenterModes.SubTask;

        private readonly SoundService _soundService;
        private readonly ApplicationStateContainer _applicationStateContainer;
        private readonly AuthenticationContainer _authenticationContainer;
        private readonly IPreferences _preferences;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly AppBridge _appBridge;
        private readonly LockedPreferencesFromStore _lockedPreferenceKeys;
        private readonly BleIntention _bleIntention;
        private readonly PreferencesGridViewModeProvider _gridViewModeProvider;
        private readonly OpenIdLogoutInvoker _logOutInvoker;
        private readonly PushNotificationTokenService _pushTokenService;
        private readonly IAuthenticationHandler<SharedConnectorAuthenticationInfo> _authenticationHandler;
        private readonly IHttpAuthenticationProvider _httpAuthenticationProvider;
        private readonly IAuthenticationResolver _authenticationResolver;
        private readonly IPreferencesStore _preferencesStore;
        private readonly IPreferencesStorage _preferencesStorage;
        private readonly IOnlinenessStatusProvider _onlinenessProvider;
        private readonly INavigationManager _navigationManager;
        private readonly ILinkHandlingService _linkHandlingService;
        private readonly IPreferenceKeyCollection _preferenceKeyCollection;

        /// <summary>
        /// Inbox picked by SetInboxInfo, paired with the sitting it was picked in.
        /// CreateInboxViewPresenter reads its InboxId to find the inbox on the bridge, so
        /// SetInboxInfo has to run, with a session present, before that presenter is created.
        /// </summary>
        private Presenter.Home.Inboxes.InboxMenuInfo _inbox;

        private readonly TriggerContainer<UserStepRestingStateId> _triggerContainer = new();
        private readonly IScannerIntention _scannerIntention;
        /// <summary>
        /// A fixed null-object scanner. The same instance goes to the preferences updater and to
        /// the unconnected, home-nav and credentials presenters, so all of them share one scanner.
        /// </summary>
        private readonly IExternalScanner _externalScanner = new NullExternalScanner();
        private readonly IThiefViewer _thiefViewer;
        private readonly ITakeBackSessionInvoker _takeBackSessionInvoker;
        private readonly IThiefState _thiefState;
        private readonly bool _isWebClient;
        private readonly SingleReceiverAsync _executionAbortReceiver = new();
        private readonly Dictionary<Guid, IPinnedStepMemory> _pinnedStepMemories = new Dictionary<Guid, IPinnedStepMemory>();
        private readonly ReloadRequestState _reloadRequestState = new();
        /// <summary>
        /// Caches read through Get with a key, which is the session's SittingKey, a server address
        /// or a control instance id. Where a missing entry may be built, the caller passes a
        /// factory. The getters for fullscreen and annotation presenters pass a factory that throws
        /// instead, so they only return entries stored earlier.
        /// </summary>
        private readonly ReuseProxy<Guid, HomeNavControllerBridge> _currentHomeNavControllerBridge = new();
        private readonly ReuseProxy<string, LoginViewBridge> _currentLoginViewBridge = new();
        private readonly ReuseProxy<Guid, HomeViewBridge> _currentHomeViewBridge = new();
        private readonly ReuseProxy<ListSelectionInstanceId, IMaybe<IListSelectionListPresenter>> _listFullscreenPresenter = new();
        private readonly ReuseProxy<SignatureInstanceId, IMaybe<ISignatureFullscreenPresenter>> _signatureFullscreenPresenter = new();
        private readonly ReuseProxy<CameraInstanceId, IAnnotationPresenter> _cameraAnnotationPresenter = new();
        private readonly ReuseProxy<Guid, IAnnotationPresenter> _galleryFileAnnotationPresenter = new();
        private readonly ReuseProxy<GridInstanceId, IMaybe<GridContainer>> _gridPresenter = new();
        private readonly ReuseProxy<GridRowId, IMaybe<IGridDetailPresenter>> _gridDetailPresenter = new();
        private readonly IDialogViewer _dialogViewer;
        private readonly IQrCodeGenerator<string> _qrCodeGenerator;
        private readonly IExternalHandlingService _externalAppHandlingService;
        private readonly IExternalStateService _externalStateSaver;
        private readonly IGpsService _locationService;
        private readonly ILoggingOutState _loggingOutState;
        private readonly IOidcLoginHandler _oidcLoginHandler;
        private readonly LoginConfigHandler _loginConfigHandler;
        private readonly IJSRuntime _jsRuntime;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly StartedExecutionState _startedExecutionState;
        private readonly IUserIdMemory _userIdMemory;
        private readonly UserLoggedInState _userLoggedInState;
        private readonly GridColumnSizingCacheService _gridColumnSizingCacheService;
        private readonly ExecuteOnlyState _executeOnlyState;
        private readonly WebLinkState _webLinkState;
        private readonly CultureThreadHandler _cultureThreadHandler;
        /// <summary>
        /// Static fallback translations shared by every instance. The unconnected view uses them
        /// directly, and the translation lookups fall back to them whenever there is no runtime
        /// session.
        /// </summary>
        private static readonly Translations _defaultTranslations = new();
        private readonly ISuitcaseStatusManager _suitcaseStatusManager;
        private readonly LogoStore _logoStore;
        private readonly WalkLoggerService _walkLoggerService;
        private readonly QueuedTransactionSender _queuedTransactionSender;
        private readonly DeepLinkService _deepLinkService;
        private readonly BrowserCallbackHandler _browserCallbackHandler;
        private readonly RequestCredentialService<FlowSession> _requestCredentialService;
        /// <summary>
        /// Starts with an empty user id, so HasCredentialsViewPerm returns false until
        /// SetExternalCredentialsStartInfo stores real parameters.
        /// </summary>
        private CredentialViewParams _credentialViewParams = new CredentialViewParams(string.Empty, LoginType.Credentials, string.Empty);
        private readonly IDictionary<Guid, ISubTaskErrandListPresenter> _subTaskErrandListPresenters = new Dictionary<Guid, ISubTaskErrandListPresenter>();
        /// <summary>
        /// Set to true after the first successful menu reload in ProcessStartPortalRequest. Later
        /// portal requests reload only when the requested workflow is missing from the startable
        /// workflows.
        /// </summary>
        private bool _portalSetupInitialized;

        /// <summary>
        /// Creates the shared services in dependency order, awaits the only asynchronous step
        /// (ApplicationStateContainer.Create) and then constructs the instance. Everything built
        /// before that await has to work without a container, so the lambdas handed to it capture a
        /// variable that is still null at that point.
        /// </summary>
        public static async Task<IViewInjector> Create(
            bool isWebClient,
            IHttpClientFactory httpClientFactory,
            INavigationManager navigationManager,
            IPersistentStorage persistentStorage,
            IPreferencesStore preferenceStore,
            IClientSecureStorage clientSecureStorage,
            IPreferencesStorage preferencesStorage,
            IDialogViewer dialogViewer,
            ILinkHandlingService linkHandlingService,
            IThiefViewer thiefViewer,
            IThiefState thiefState,
            IAuthenticationNavigationManager authenticationNavigationManager,
            BrowserCallbackHandler browserCallbackHandler,
            IQrCodeGenerator<string> qrCodeGenerator,
            IGpsService gpsService,
            IJSRuntime jsRuntime,
            IAppConfigurationService appConfigurationService,
            StartedExecutionState startedExecutionState,
            string deviceId,
            ISQLitePlatform sqLitePlatform,
            UserLoggedInState userLoggedInState,
            ExecuteOnlyState executeOnlyState,
            WebLinkState webLinkState,
            GridColumnSizingCacheService gridColumnSizingCacheService,
            CultureThreadHandler cultureThreadHandler,
            ISuitcaseStatusManager suitcaseStatusManager,
            IOnlinenessStatusProvider onlinenessStatusProvider,
            IDialogService dialogService,
            IWalkLogger walkLogger)
        {
            // Registers the Syncfusion license as the first step, before any other object in this
            // method is created.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            var exceptionCaughtLogger = new ExceptionCaughtLogger();
            // Defaults created for the language code "en". Together with the store and the key
            // names below, they form the single preferences object used throughout the client.
            var defaultPreferences = new WebDefaultPreferences("en");
            // Names under which the individual preferences are stored. The same collection reaches
            // the constructor and from there CreatePreferencesUpdater, so the updater and the
            // preferences read entries under these names.
            var preferenceKeyCollection = new PreferenceKeyCollection(
                "LanguageKey",
                "AutoLoadWorkflowsKey",
                "KeyboardCompatibility",
                "KeepAlive",
                "ErrorVibrate",
                "ErrorSound",
                "GPSPosition",
                "ShowWorkflowAnimations",
                "AutoFocusInputField",
                "TestTextFocusable",
                "fullscreenMode",
                "NumberOfGridRows",
                "SuffixKey",
                "ScannerWedgeMode",
                "UserStepExpandedPerDefault",
                "CheckpointSound",
                "ScrollBarSizeKey",
                "PerformanceMeasurementModeKey",
                "MachineStepConnectionTimeoutKey");
            var preferences = new PreferencesFromStoreWithDefaults(
                preferenceStore, 
                defaultPreferences, 
                preferenceKeyCollection);

            var loggingOutState = new LoggingOutState();
            // Declared null and assigned only after the awaited Create below. The lambdas given to
            // AuthenticationContainer, OidcRefreshHandler and the client context capture this
            // variable, not its current value, so they see the finished container once it is
            // assigned. If one runs earlier, session reads and writes throw
            // ProgrammerSanityException, the user id reads as none and translations fall back to
            // the defaults.
            ApplicationStateContainer? applicationStateContainer = null;
            var authenticationContainer = new AuthenticationContainer(
                () => GetCurrentRuntimeSession(applicationStateContainer));

            // The OIDC client factory combines the OpenID callback route from the authentication
            // navigation manager, the browser callback handler and the shared logging-out state.
            // The login handler and the refresh handler below both use this one factory.
            var oidcClientFactory = new OidcClientFactory(
                options => new OidcClient(options),
                authenticationNavigationManager.GetOpenIdCallback(),
                browserCallbackHandler,
                loggingOutState);

            var oidcLoginHandler = new OidcLoginHandler(oidcClientFactory);

            var loginConfigHandler = new LoginConfigHandler();

            // Refreshing reads the current session and writes the refreshed session back through
            // the captured container, via WriteRuntimeSession. When refresh alone is not enough, a
            // WebReAuthenticator repeats the OIDC login and uses a dialog viewer built on the
            // MudBlazor dialog service.
            var oidcRefreshHandler = new OidcRefreshHandler(
                () => GetCurrentRuntimeSession(applicationStateContainer),
                newSession => WriteRuntimeSession(applicationStateContainer, newSession),
                oidcLoginHandler,
                loginConfigHandler,
                oidcClientFactory,
                new WebReAuthenticator(oidcLoginHandler, new AuthenticatorDialogViewer(dialogService)));

            // The user id and the translations are passed as delegates, so the context reads them
            // at the moment of each request rather than now, when no session can exist yet.
            var clientContextFactory = GetClientContextFactory(
                preferences,
                preferenceStore,
                onlinenessStatusProvider,
                httpClientFactory,
                oidcRefreshHandler,
                authenticationContainer,
                persistentStorage,
                () => GetCurrentUserId(applicationStateContainer),
                () => GetUserCurrentTranslations(applicationStateContainer),
                deviceId,
                sqLitePlatform,
                isWebClient);

            // The context is created with FasterJsonSerializer. The same context object is used
            // for the state container below and by every FlowClient the AppBridge creates.
            var clientContext = clientContextFactory.CreateContext(new FasterJsonSerializer());

            // Persisted application state lives under the "state" sub-sector of the persistent
            // storage, and the logo store below uses the "logo" sub-sector of that same storage.
            var applicationStateContainerFinal = await ApplicationStateContainer.Create(
                clientContext,
                persistentStorage.Subsector("state"),
                clientSecureStorage,
                exceptionCaughtLogger);
            // From here on, the captured lambdas resolve to the real container instead of null.
            applicationStateContainer = applicationStateContainerFinal;

            // The home logo is kept as "home-logo.png" and has its own ExceptionCaughtLogger,
            // separate from the one given to the constructor.
            var logoStore =
                new LogoStore(
                    persistentStorage.Subsector("logo"),
                    "home-logo.png",
                    new ExceptionCaughtLogger());

            // WalkLoggerService wraps the supplied walk logger together with the preferences. All
            // other arguments are either services built above or parameters passed straight
            // through.
            return new ViewInjector(
                isWebClient,
                navigationManager,
                dialogViewer,
                linkHandlingService,
                thiefViewer,
                thiefState,
                authenticationNavigationManager,
                browserCallbackHandler,
                qrCodeGenerator,
                gpsService,
                exceptionCaughtLogger,
                preferenceKeyCollection,
                preferenceStore,
                preferencesStorage,
                preferences,
                loggingOutState,
                applicationStateContainerFinal,
                authenticationContainer,
                oidcLoginHandler,
                loginConfigHandler,
                onlinenessStatusProvider,
                clientContext,
                jsRuntime,
                appConfigurationService,
                startedExecutionState,
                userLoggedInState,
                executeOnlyState,
                webLinkState,
                gridColumnSizingCacheService,
                cultureThreadHandler,
                suitcaseStatusManager,
                logoStore,
                new WalkLoggerService(preferences, walkLogger));
        }

        /// <summary>
        /// Assembles the factory for the remote client context. It fixes the device description and
        /// builds a RemoteChannelProvider from onlineness, HTTP clients, user id headers, OIDC
        /// refresh, preferences and an HTTP authentication provider. Both the user id and the
        /// translations stay delegates, so they are evaluated per call.
        /// </summary>
        private static IFlowClientContextFactory GetClientContextFactory(
            IPreferences preferences,
            IPreferencesStore store,
            IOnlinenessStatusProvider onlinenessStatusProvider,
            IHttpClientFactory httpClientFactory,
            IOidcRefreshHandler oidcRefreshHandler,
            AuthenticationContainer authenticationContainer,
            IPersistentStorage storage,
            Func<IMaybe<string>> getCurrentUserId,
            Func<Translations?> translations,
            string deviceId,
            ISQLitePlatform platform,
            bool isWebClient)
        {
            var fileRootPath = GetFilesRootPath();

            // Culture and machine name are captured once, when Create runs. Later locale changes
            // made through the culture handler are not read again here.
            var cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
            var machineName = Environment.MachineName;
            // Always true in this composition and passed together with DeviceKind.Web, whatever
            // value isWebClient has.
            var isWebAssembly = true;

            // The handler gets the translations delegate, not a value, so exception messages use
            // whatever session translations exist at the time the exception is handled.
            var httpExceptionHandler = new Client.SharedWebComponents.Misc.HttpExceptionHandler(
                translations);

            // The last flag to the channel provider is !isWebClient, the same inversion used for
            // the preferences updater and the preference view model. The storage selector ignores
            // its argument and always returns the one persistent storage. External credentials are
            // passed with EncryptExternalCredential.No.
            return new FlowClientContextFactory(
                fileRootPath,
                cultureName,
                deviceId,
                machineName,
                DeviceKind.Web,
                isWebAssembly,
                new RemoteChannelProvider(
                    onlinenessStatusProvider,
                    httpExceptionHandler.HandleException,
                    new HttpClientFactoryClientResolver(httpClientFactory),
                    new UserIdHeaderProvider(getCurrentUserId),
                    oidcRefreshHandler,
                    preferences,
                    new HttpAuthenticationProvider(
                        authenticationContainer,
                        authenticationContainer),
                    !isWebClient),
                onlinenessStatusProvider,
                preferences,
                store,
                _ => storage,
                platform,
                EncryptExternalCredential.No);
        }

        /// <summary>
        /// Always true: an instance exists only after Create has finished its awaited setup.
        /// </summary>
        public bool IsInitialized => true;

        /// <summary>
        /// Static variant used by the Create lambdas. A null reader, as happens before the
        /// container is assigned, yields an empty result instead of throwing.
        /// </summary>
        private static IMaybe<string> GetCurrentUserId(IApplicationStateReader stateReader)
        {
            return stateReader
                ?.ReadRuntimeSession()
                .Select(session => session.FlowSession.Login)
                ?? Actually.No<string>();
        }

        /// <summary>
        /// Throws ProgrammerSanityException when it is called before the container is assigned.
        /// Otherwise it stores the refreshed session through PutSession and returns that ValueTask.
        /// </summary>
        private static ValueTask WriteRuntimeSession(IApplicationStateWriter stateWriter, RuntimeSession session)
        {
            if (stateWriter is null)
                throw new ProgrammerSanityException("Missing state container");

            return stateWriter.PutSession(session);
        }

        /// <summary>
        /// A null reader throws. A present reader returns its maybe, which is empty when nobody is
        /// logged in, so callers still have to check for a value.
        /// </summary>
        private static IMaybe<RuntimeSession> GetCurrentRuntimeSession(IApplicationStateReader stateReader)
        {
            return stateReader?.ReadRuntimeSession()
                ?? throw new ProgrammerSanityException("Missing state container");
        }

        /// <summary>
        /// Stores the services from Create and then builds the ones that depend on them. Order
        /// matters wherever a later object takes an earlier field. _appBridge must exist before the
        /// push token, logout, take-back and authentication objects use it, and
        /// _authenticationContainer must be set before the credential service is built.
        /// </summary>
        private ViewInjector(
            bool isWebClient,
            INavigationManager navigationManager,
            IDialogViewer dialogViewer,
            ILinkHandlingService linkHandlingService,
            IThiefViewer thiefViewer,
            IThiefState thiefState,
            IAuthenticationNavigationManager authenticationNavigationManager,
            BrowserCallbackHandler browserCallbackHandler,
            IQrCodeGenerator<string> qrCodeGenerator,
            IGpsService locationService,
            IExceptionCaughtLogger caughtLogger,
            IPreferenceKeyCollection preferenceKeyCollection,
            IPreferencesStore preferencesStore,
            IPreferencesStorage preferencesStorage,
            IPreferences preferences,
            ILoggingOutState loggingOutState,
            ApplicationStateContainer applicationStateContainer,
            AuthenticationContainer authenticationContainer,
            IOidcLoginHandler oidcLoginHandler,
            LoginConfigHandler loginConfigHandler,
            IOnlinenessStatusProvider onlinenessProvider,
            FlowClientContext clientContext,
            IJSRuntime jsRuntime,
            IAppConfigurationService appConfigurationService,
            StartedExecutionState startedExecutionState,
            UserLoggedInState userLoggedInState,
            ExecuteOnlyState executeOnlyState,
            WebLinkState webLinkState,
            GridColumnSizingCacheService gridColumnSizingCacheService,
            CultureThreadHandler cultureThreadHandler,
            ISuitcaseStatusManager suitcaseStatusManager,
            LogoStore logoStore,
            WalkLoggerService walkLoggerService)
        {
            _isWebClient = isWebClient;
            _suitcaseStatusManager = suitcaseStatusManager;
            _logoStore = logoStore;
            _walkLoggerService = walkLoggerService;
            _appConfigurationService = appConfigurationService;
            _startedExecutionState = startedExecutionState;
            _userLoggedInState = userLoggedInState;
            _gridColumnSizingCacheService = gridColumnSizingCacheService;
            _executeOnlyState = executeOnlyState;
            _webLinkState = webLinkState;
            _cultureThreadHandler = cultureThreadHandler;

            _jsRuntime = jsRuntime;
            _exceptionCaughtLogger = caughtLogger;
            _dialogViewer = dialogViewer;
            _navigationManager = navigationManager;
            _linkHandlingService = linkHandlingService;
            _thiefViewer = thiefViewer;
            _thiefState = thiefState;
            _browserCallbackHandler = browserCallbackHandler;
            _qrCodeGenerator = qrCodeGenerator;
            _locationService = locationService;
            _preferenceKeyCollection = preferenceKeyCollection;
            _authenticationContainer = authenticationContainer;
            _preferences = preferences;
            _oidcLoginHandler = oidcLoginHandler;
            _applicationStateContainer = applicationStateContainer;
            _preferencesStore = preferencesStore;
            _preferencesStorage = preferencesStorage;
            _loggingOutState = loggingOutState;
            _loginConfigHandler = loginConfigHandler;
            _onlinenessProvider = onlinenessProvider;
            _soundService = new SoundService();
            _externalStateSaver = new ExternalStateService(_preferencesStore);
            _externalAppHandlingService = new ExternalAppHandlingService();
            // Credentials entered in the RequestCredentialViewer come back through
            // ReceiveCredentials, which hands them to this same service, so requests and answers
            // run through one object.
            _requestCredentialService = new RequestCredentialService<FlowSession>(
                _authenticationContainer,
                new RequestCredentialViewer(ReceiveCredentials),
                _dialogViewer);
            _userIdMemory = new PersistentUserIdMemory(_preferencesStore);
            _deepLinkService = new DeepLinkService(new DeepLinkUrlDecoder());
            // The AppBridge creates one FlowClient per server address, each on the shared client
            // context. The container is passed twice, once for each interface it fills.
            _appBridge = new AppBridge(
                address => new FlowClient((string)address, clientContext),
                _applicationStateContainer,
                _applicationStateContainer,
                _defaultTranslations,
                _exceptionCaughtLogger,
                CreateExceptionCatcher(),
                _oidcLoginHandler,
                _loginConfigHandler,
                _authenticationContainer,
                _userLoggedInState);

            _lockedPreferenceKeys = new LockedPreferencesFromStore(
                _preferencesStore,
                new JsonDotNetSerializer(),
                _exceptionCaughtLogger);

            // Bluetooth is backed by a null service here. Remembered devices are keyed by the
            // current login, which becomes an empty string when there is no session.
            _bleIntention = new BleIntention(
                new NullBluetoothService(),
                new BleDeviceMemory(
                    () => GetCurrentUserId().Otherwise(string.Empty),
                    _preferencesStore,
                    new JsonDotNetSerializer(),
                    _exceptionCaughtLogger),
                Fun.Nop,
                _dialogViewer);

            _scannerIntention = new ScannerIntention();
            // Grid view mode is kept in the preferences store and starts as GridViewMode.Full.
            _gridViewModeProvider = new PreferencesGridViewModeProvider(_preferencesStore, GridViewMode.Full);

            // This push token service uses the key "WEB_NOTIFICATION_KEY". The bridges made by
            // CreateLoginViewBridge each get a separate service with the key "tokenkey".
            _pushTokenService = new PushNotificationTokenService(
                "WEB_NOTIFICATION_KEY",
                _preferencesStore,
                _applicationStateContainer,
                _applicationStateContainer);

            // OpenID logout wraps the web logout. The web logout uses the same app bridge and
            // navigation manager.
            _logOutInvoker = new OpenIdLogoutInvoker(
                _appBridge,
                new WebLogoutInvoker(_appBridge, _navigationManager));

            // Taking a session back uses the app bridge, the push token service, dialogs and the
            // shared thief state that the thief view model also reads.
            _takeBackSessionInvoker = new TakeBackSessionInvoker(
                _appBridge,
                _pushTokenService,
                _dialogViewer,
                _thiefState);

            // The worker bridge reads the queue buckets from the current session on every call.
            // With no session, SelectOrEmpty gives an empty list, so a run finds nothing to send.
            _queuedTransactionSender = new QueuedTransactionSender(
                new QueueWorkerBridge(() =>
                {
                    return GetCurrentRuntimeSession()
                        .SelectOrEmpty(s => s.Queue
                            .GetBuckets())
                        .ToList();
                }),
                _onlinenessProvider);

            // Ticks every 10 seconds (10000 ms) and keeps repeating because AutoReset is true.
            // Each tick runs the queued transaction sender, which was also given the onlineness
            // provider.
            var queuedTransactionSenderTimer = new System.Timers.Timer(TimeSpan.FromSeconds(10).TotalMilliseconds)
            {
                AutoReset = true
            };

            queuedTransactionSenderTimer.Start();

            queuedTransactionSenderTimer.Elapsed += (s, e) =>
            {
                _queuedTransactionSender.Run();
            };

            // OAuth authentication uses the state container and the OAuth callback route from the
            // authentication navigation manager.
            _authenticationHandler = new AuthenticationHandler(
                new OAuthAuthenticationHandler(
                    applicationStateContainer,
                    authenticationNavigationManager.GetOAuthCallback()));

            // Reads from the authentication container, which fills both interfaces the provider
            // takes. CreatePreferencesUpdater uses this provider outside the web client.
            _httpAuthenticationProvider = new HttpAuthenticationProvider(
                _authenticationContainer,
                _authenticationContainer);

            // Combines onlineness, state reading and writing, the authentication handler and
            // browser callbacks. Home view bridges and suitcase downloads share this one resolver.
            _authenticationResolver = new AuthenticationResolver(
                _onlinenessProvider,
                _exceptionCaughtLogger,
                _applicationStateContainer,
                _applicationStateContainer,
                _authenticationHandler,
                _browserCallbackHandler);
        }

        /// <summary>
        /// Links for public users start at once, with no session check. For any other user, a live
        /// session means the stored web link is cleared and the workflow starts. Without a session
        /// the stored link is left in place and the app routes by its connection state.
        /// </summary>
        public async Task ProcessWebLink(ExecutionWebLink webLink)
        {
            if (webLink.UserType == UserType.PublicUser)
            {
                await StartExecution(webLink.WorkflowId, webLink.Record);
            }
            else if (GetCurrentRuntimeSession().IsSome())
            {
                _webLinkState.Clear();
                await StartExecution(webLink.WorkflowId, webLink.Record);
            }
            else
            {
                CheckRegularAuthState();
            }
        }

        /// <summary>
        /// Applies the session's locale to the culture handler, preferring Culture over
        /// LanguageCode. Example: Culture "de-DE" with LanguageCode "en" sets "de-DE". With both
        /// empty the selector returns null, and without a session nothing is read at all.
        /// </summary>
        private void CheckForLocaleChange()
        {
            _applicationStateContainer
                .ReadRuntimeSession()
                .SelectMaybe(x =>
                {
                    if (!string.IsNullOrEmpty(x.FlowSession.Culture))
                        return x.FlowSession.Culture;
                    else if (!string.IsNullOrEmpty(x.FlowSession.LanguageCode))
                        return x.FlowSession.LanguageCode;
                    else
                        return null!;
                })
                .IfSome(x => _cultureThreadHandler.SetLocale(x));
        }

        /// <summary>
        /// Chooses one of three routes from the stored state. No server contact leads to
        /// "unconnected", a contact without a login leads to "login", and a logged-in session leads
        /// to the home route, the empty path.
        /// </summary>
        public void CheckRegularAuthState()
        {
            new ApplicationStartPicker(_applicationStateContainer)
                .Switch(
                    whenNoServerConnection: NavigateToUnconnectedView,
                    whenHasServerConnection: NavigateToLoginView,
                    whenIsLoggedIn: GoToHomeView);
        }

        /// <summary>
        /// Starts a workflow without a visible home page. A BlankHomeView is enrolled in a fresh
        /// home presenter only for this call, with SetExecutionJobInfo as its callback, so the
        /// started job's id reaches the execution state. A session is required, because
        /// CreateHomeViewPresenter throws without one.
        /// </summary>
        private async Task StartExecution(Guid workflowId, IDictionary<string, string> parameters)
        {
            CheckForLocaleChange();
            var view = new BlankHomeView(SetExecutionJobInfo, _navigationManager);

            var presenter = CreateHomeViewPresenter();

            var unenroller = presenter.Enrol(view);
            // The reload is awaited before the start with parameters, and the view is unenrolled
            // only after both have completed.
            await presenter.OnReload.Run();
            await presenter.OnStartWorkflowWithParameters.Run(workflowId, parameters);
            unenroller.Unenrol();
        }

        /// <summary>
        /// Returns false when no server contact is stored. Otherwise it compares the stored address
        /// with the given one through AreUrisEqual.
        /// </summary>
        public bool IsConnectedToServer(string serverAddress)
        {
            return _applicationStateContainer
                .ReadFlowServerContact()
                .Select(x => AreUrisEqual(x.FlowClient.ServerAddress, serverAddress))
                .Otherwise(false);
        }

        /// <summary>
        /// Both strings must be absolute URIs, because the Uri constructor throws
        /// UriFormatException for relative or malformed input.
        /// </summary>
        private static bool AreUrisEqual(string first, string second)
        {
            var firstUri = new Uri(first);
            var secondUri = new Uri(second);

            var firstPath = firstUri.GetLeftPart(UriPartial.Path).Length > 1
                ? firstUri.GetLeftPart(UriPartial.Path).TrimEnd('/')
                : firstUri.GetLeftPart(UriPartial.Path);

            var secondPath = secondUri.GetLeftPart(UriPartial.Path).Length > 1
                ? secondUri.GetLeftPart(UriPartial.Path).TrimEnd('/')
                : secondUri.GetLeftPart(UriPartial.Path);

            return string.Equals(firstPath, secondPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Clears the existing state before connecting. A live session is logged out first, then a
        /// stored server contact is disconnected, and only then is the new address connected.
        /// Returns whether the connect result is a success.
        /// </summary>
        public async Task<bool> TryConnectToServer(string serverAddress)
        {
            if (GetCurrentRuntimeSession().IsSome())
            {
                await new WebLogoutInvoker(_appBridge, _navigationManager).OnLogOut.Run();
            }

            if (_applicationStateContainer.ReadFlowServerContact().IsSome())
            {
                await Disconnect();
            }
            return (await _appBridge.Connect(
                new FlowServerAddress(serverAddress)))
                .IsSuccess();
        }

        /// <summary>
        /// Uses the login bridge cached for the current server address, building one when none is
        /// stored. It throws when no contact exists, which TryConnectToServer rules out by checking
        /// first. Authentication data is cleared before the bridge disconnects.
        /// </summary>
        private async Task Disconnect()
        {
            var loginViewBridge = _currentLoginViewBridge.Get(
                GetCurrentServerContactOrFail().FlowClient.ServerAddress,
                _ => CreateLoginViewBridge(GetCurrentServerContactOrFail()));

            _authenticationContainer.Clear();
            await loginViewBridge.Disconnect();
        }

        /// <summary>
        /// This factory and the ones below wrap the current session's translations, or the static
        /// defaults when no session exists. Strings built before login therefore come out in the
        /// default translations and do not change when a user logs in later.
        /// </summary>
        public IGridStrings CreateGridStrings()
        {
            return new GridStrings(GetCurrentTranslations());
        }

        public IHomeViewStrings CreateHomeViewStrings()
        {
            return new HomeViewStrings(GetCurrentTranslations());
        }

        public IHomeNavControllerStrings CreateHomeNavControllerStrings()
        {
            return new HomeNavControllerStrings(GetCurrentTranslations());
        }

        public IUnsupportedControlStrings CreateUnsupportedStrings()
        {
            return new UnsupportedControlStrings(GetCurrentTranslations());
        }

        public ILinkServiceStrings CreateServiceStrings()
        {
            return new LinkServiceStrings(GetCurrentTranslations());
        }

        public IExecutionStrings CreateExecutionStrings()
        {
            return new ExecutionStrings(GetCurrentTranslations());
        }

        public IInboxStrings CreateInboxStrings()
        {
            return new InboxStrings(GetCurrentTranslations());
        }

        public IDialogStrings CreateDialogStrings()
        {
            return new DialogStrings(GetCurrentTranslations());
        }

        public IDatePickerStrings CreateDatePickerStrings()
        {
            return new DatePickerStrings(GetCurrentTranslations());
        }

        public IOfflineViewStrings CreateOfflineStrings()
        {
            return new OfflineViewStrings(GetCurrentTranslations());
        }

        public IDateTimeStrings CreateDateTimeStrings()
        {
            return new DateTimeStrings(GetCurrentTranslations());
        }

        /// <summary>
        /// Needs a logged-in session and throws ProgrammerSanityException without one. The factory
        /// shares the authentication resolver and the state container.
        /// </summary>
        public ISuitcaseDownloadOperationFactory CreateSuitcaseDownloadOperationFactory()
        {
            return new SuitcaseDownloadOperationFactory(
                GetCurrentRuntimeSessionOrFail(),
                _authenticationResolver,
                _applicationStateContainer);
        }

        /// <summary>
        /// Thief strings come from the session translations. Both invokers and the thief state are
        /// the shared instances from the constructor, so logout and take-back act on the same state
        /// the view shows.
        /// </summary>
        public ThiefViewModel CreateThiefViewModel()
        {
            var thiefStrings = new ThiefStrings(
                GetCurrentRuntimeSessionOrFail().FlowSession.Translations);
            
            return new ThiefViewModel(
                _logOutInvoker,
                _takeBackSessionInvoker,
                thiefStrings,
                _thiefState);
        }

        /// <summary>
        /// Locked preference keys are read for the session's server address and turned into a list.
        /// Language changes call back into ChangeLanguageCode. The last flag is true only outside
        /// the web client.
        /// </summary>
        public PreferenceViewModel CreatePreferenceViewModel()
        {
            var session = GetCurrentRuntimeSessionOrFail();

            return new PreferenceViewModel(
               new PreferencesStrings(session.FlowSession.Translations),
                _preferences,
                new LanguageCollection(session.FlowSession.FlowServerContact),
                _preferencesStore,
                ChangeLanguageCode,
                _lockedPreferenceKeys
                    .GetLockedKeys(session.FlowSession.FlowClient.ServerAddress)
                    .ToList(),
                !_isWebClient);
        }

        public IStreamLogoResolver GetLogoResolver()
        {
            return _logoStore;
        }

        public IPreferences GetPreferences()
        {
            return _preferences;
        }

        /// <summary>
        /// Without a session nothing changes. With one, the session changes its language code and
        /// gets a callback that writes it back through PutSession.
        /// </summary>
        private void ChangeLanguageCode(string code)
        {
            GetCurrentRuntimeSession().IfSome(session =>
            {
                session.ChangeUserLanguageCode(
                    code,
                    () => _applicationStateContainer.PutSession(session));
            });
        }

        /// <summary>
        /// The empty route is the home page.
        /// </summary>
        private void GoToHomeView()
        {
            _navigationManager.Navigate(string.Empty);
        }

        private void NavigateToLoginView()
        {
            _navigationManager.Navigate("login");
        }

        private void NavigateToUnconnectedView()
        {
            _navigationManager.Navigate("unconnected");
        }

        /// <summary>
        /// Target of the RequestCredentialViewer built in the constructor; it passes the bearer
        /// token or basic credentials on unchanged.
        /// </summary>
        private void ReceiveCredentials(Either<BearerToken, BasicAuthenticationCredentials> receiveCredentials)
        {
            _requestCredentialService.ReceiveCredential(receiveCredentials);
        }

        private IMaybe<RuntimeSession> GetCurrentRuntimeSession()
        {
            return _applicationStateContainer.ReadRuntimeSession();
        }

        private IExceptionCatcher CreateExceptionCatcher()
        {
            return new ExceptionCatcher();
        }

        /// <summary>
        /// Clears the cached login bridge first, so the next lookup by server address has to build
        /// a fresh bridge. The connection history keeps at most 5 entries, saved in preferences
        /// under "connectionhistory". The strings use the default translations, because no session
        /// exists at this stage.
        /// </summary>
        public IUnconnectedViewPresenter CreateUnconnectedViewPresenter()
        {
            _currentLoginViewBridge.ForceClear();
            const int entryHistorySize = 5;

            return new UnconnectedViewPresenter(
                _appBridge,
                new RestFlowCloudBridge(
                    new JsonDotNetSerializer(),
                    new HttpClientHandler(),
                    _exceptionCaughtLogger),
                new CameraScannerService(),
                new UnconnectedViewStrings(_defaultTranslations),
                FlowServerConnectionHistory.FromSaved(
                    new PreferencesHistorySaver(
                        _preferencesStore,
                        "connectionhistory",
                        _exceptionCaughtLogger),
                    entryHistorySize),
                _externalScanner,
                _deepLinkService,
                new NullNfcReaderService(),
                _requestCredentialService,
                _dialogViewer,
                _userIdMemory,
                _appConfigurationService);
        }

        /// <summary>
        /// Runs as the clean-up step of ResourceCleanUpLoginViewMutator in the credentials
        /// presenter, and clears the stored logo.
        /// </summary>
        private void CleanUpAtLogin()
        {
            _logoStore.ClearLogo();
        }

        /// <summary>
        /// Builds a new bridge on every call. Callers that want one bridge per server address go
        /// through _currentLoginViewBridge instead. The push token service created here uses the
        /// key "tokenkey".
        /// </summary>
        private LoginViewBridge CreateLoginViewBridge(FlowServerContact server)
        {
            return new LoginViewBridge(
            _applicationStateContainer,
            server,
            _loginConfigHandler,
            new PushNotificationTokenService(
                "tokenkey",
                _preferencesStore,
                _applicationStateContainer,
                _applicationStateContainer),
            CreateExceptionCatcher(),
            _appBridge,
            ClearLoginPresenterAndBridge,
            _authenticationContainer);
        }

        private void ClearLoginPresenterAndBridge(string obj)
        {
        }

        /// <summary>
        /// Throws inside Otherwise when no server contact is stored, so every caller relies on a
        /// contact already existing.
        /// </summary>
        private FlowServerContact GetCurrentServerContactOrFail()
        {
            return _applicationStateContainer.ReadFlowServerContact()
                .Otherwise(() => 
                {
                    throw new ProgrammerSanityException("No server contact present.");
                });
        }

        private static string GetFilesRootPath()
        {
            return $"rootPath";
        }

        /// <summary>
        /// Instance variant of the user id lookup: the login of the current session, or none.
        /// </summary>
        private IMaybe<string> GetCurrentUserId()
        {
            return _applicationStateContainer.ReadRuntimeSession()
                .Select(session => session.FlowSession.Login);
        }

        /// <summary>
        /// Used wherever a presenter cannot work without a logged-in user. It throws "No session
        /// found." rather than returning an empty maybe.
        /// </summary>
        private RuntimeSession GetCurrentRuntimeSessionOrFail()
        {
            return GetCurrentRuntimeSession()
                .Otherwise(() => throw new ProgrammerSanityException("No session found."));
        }

        /// <summary>
        /// Outside the web client, requests use the real HTTP authentication provider, while the
        /// web client gets NullHttpAuthProvider. Every request is set to
        /// BrowserRequestCache.NoCache, so preference fetches bypass the browser cache.
        /// </summary>
        private IPreferencesUpdater CreatePreferencesUpdater(string serverAddress)
        {
            return CommonComposition.CreatePreferencesUpdater(
                _preferenceKeyCollection,
                _preferencesStore,
                _externalScanner,
                _lockedPreferenceKeys,
                serverAddress,
                !_isWebClient
                    ? _httpAuthenticationProvider
                    : new NullHttpAuthProvider(),
                _exceptionCaughtLogger,
                setRequestOptions: request =>
                {
                    request.SetBrowserRequestCache(BrowserRequestCache.NoCache);
                });
        }

        /// <summary>
        /// The saver writes execution state for this session back into the container. Walk logging
        /// is attached through the shared WalkLoggerService.
        /// </summary>
        private HomeNavControllerBridge CreateHomeNavControllerBridge(RuntimeSession session)
        {
            return new HomeNavControllerBridge(
                session,
                new ExecutionRuntimeSessionSaver(
                    _applicationStateContainer,
                    session),
                CreateExceptionCatcher(),
                _walkLoggerService);
        }

        /// <summary>
        /// Clears grid column sizes and errand list presenters each time a home-nav presenter is
        /// made, so entries from an earlier navigation do not carry over. The bridge is reused for
        /// the same SittingKey.
        /// </summary>
        public IHomeNavControllerPresenter CreateHomeNavViewPresenter()
        {
            _gridColumnSizingCacheService.Clear();
            _subTaskErrandListPresenters.Clear();
            var session = GetCurrentRuntimeSessionOrFail();
            var bridge = _currentHomeNavControllerBridge.Get(
                session.SittingKey, _ => CreateHomeNavControllerBridge(session));
            
            // The ErrorDispatcher routes errors to four handlers. Thief conflicts open the thief
            // view and plain errors show a dialog. Logged-out and auth-challenge errors show a
            // dialog and run logout, with the challenge text taken from AuthChallengeError at that
            // moment.
            return new HomeNavControllerPresenter(
                bridge,
                new DispatchingHomeNavMutator(
                    bridge,
                    new ErrorDispatcher(
                        new ThiefConsequenceHandler(_thiefViewer),
                        new ErrorMessageConsequenceHandler(_dialogViewer),
                        new LoggedOutConsequenceHandler(_dialogViewer, _logOutInvoker.OnLogOut),
                        new LogOutAuthChallengeHandler(_dialogViewer, _logOutInvoker.OnLogOut, AuthChallengeError))),
                _logOutInvoker,
                _externalScanner,
                _deepLinkService,
                new HomeNavControllerStrings(session.FlowSession.Translations),
                _externalStateSaver);
        }

        /// <summary>
        /// Each home view bridge is tied to one session. It gets its own exception catcher and
        /// session saver, and shares the logo store, push token service and authentication
        /// resolver.
        /// </summary>
        private HomeViewBridge CreateHomeViewBridge(RuntimeSession session)
        {
            return new HomeViewBridge(
                session,
                CreateExceptionCatcher(),
                _logoStore,
                new ExecutionRuntimeSessionSaver(
                    _applicationStateContainer,
                    session),
                _pushTokenService,
                _authenticationResolver);
        }

        /// <summary>
        /// The bridge cached under the session's SittingKey is shared with the inbox presenter,
        /// portal requests and job cancelling. Commands pass through a mutex decorator. Offline
        /// sync runs on a 10-second OfflineTimer through the UI thread runner, and the session
        /// locale is applied before the presenter is built.
        /// </summary>
        public IHomeViewPresenter CreateHomeViewPresenter()
        {
            var session = GetCurrentRuntimeSessionOrFail();
            var bridge = _currentHomeViewBridge.Get(
                session.SittingKey, _ => CreateHomeViewBridge(session));

            var commandDecorator = new CompositeCommandDecorator(new ICommandDecorator[]
            {
                new CommandMutexDecorator()
            });

            var offlineAttentionInvoker = new OfflineAttentionInvoker(bridge);
            
            CheckForLocaleChange();

            return new HomeViewPresenter(
                bridge,
                new DispatchingHomeViewMutator(
                    bridge,
                    new ErrorDispatcher(
                        new ThiefConsequenceHandler(_thiefViewer),
                        new ErrorMessageConsequenceHandler(_dialogViewer),
                        new LoggedOutConsequenceHandler(_dialogViewer, _logOutInvoker.OnLogOut),
                        new LogOutAuthChallengeHandler(_dialogViewer, _logOutInvoker.OnLogOut, AuthChallengeError))),
                commandDecorator,
                _preferences,
                CreatePreferencesUpdater(session.FlowSession.FlowClient.ServerAddress),
                _logOutInvoker,
                new OfflineSyncTimer(
                    new UIThreadRunner(),
                    new OfflineTimer(new TimeSpan(0, 0, 10)),
                    offlineAttentionInvoker),
                _deepLinkService,
                new HomeViewStrings(session.FlowSession.Translations),
                _onlinenessProvider,
                _loggingOutState);
        }

        /// <summary>
        /// Needs SetInboxInfo to have run first, because the inbox is looked up by _inbox.InboxId
        /// on the bridge shared with the home presenter. The inbox state memory is kept in the
        /// preferences store.
        /// </summary>
        public Presenter.Home.Inboxes.IInboxPresenter CreateInboxViewPresenter()
        {
            var session = GetCurrentRuntimeSessionOrFail();
            var bridge = _currentHomeViewBridge.Get(
                session.SittingKey, _ => CreateHomeViewBridge(session));

            return new Presenter.Home.Inboxes.InboxPresenter(
                bridge,
                new DispatchingHomeViewMutator(
                    bridge,
                    new ErrorDispatcher(
                        new ThiefConsequenceHandler(_thiefViewer),
                        new ErrorMessageConsequenceHandler(_dialogViewer),
                        new LoggedOutConsequenceHandler(_dialogViewer, _logOutInvoker.OnLogOut),
                        new LogOutAuthChallengeHandler(_dialogViewer, _logOutInvoker.OnLogOut, AuthChallengeError))),
                new DateTimeStrings(session.FlowSession.Translations),
                new InboxStrings(session.FlowSession.Translations),
                new PreferencesInboxStateMemory(_preferencesStore, _exceptionCaughtLogger),
                bridge.FindInbox(_inbox.InboxId),
                _preferences,
                _dialogViewer);
        }

        /// <summary>
        /// Stores the inbox only when a session exists, paired with that session's SittingKey.
        /// Without a session the previous value stays.
        /// </summary>
        public void SetInboxInfo(Guid inboxId)
        {
            GetCurrentRuntimeSession().IfSome(s =>
            {
                _inbox = new Presenter.Home.Inboxes.InboxMenuInfo(s.SittingKey, inboxId);
            });
        }

        private IFeedbackService CreateErrorFeedbackService()
        {
            return new SoundErrorFeedbackService(
                _soundService,
                _preferences);
        }

        /// <summary>
        /// Returns only a presenter stored earlier for this row. The factory passed here throws
        /// ProgrammerSanityException instead of building one.
        /// </summary>
        public IMaybe<IGridDetailPresenter> GetGridDetailPresenter(GridRowId gridRowId)
        {
            return _gridDetailPresenter.Get(
                gridRowId,
                _ => throw new ProgrammerSanityException("The grid details presenter has not been added."));
        }

        /// <summary>
        /// Same rule as the grid detail getter: a list presenter must have been stored for this
        /// instance id beforehand.
        /// </summary>
        public IMaybe<IListSelectionListPresenter> GetListPresenter(ListSelectionInstanceId instanceId)
        {
            return _listFullscreenPresenter.Get(
                instanceId,
                _ => throw new ProgrammerSanityException("List presenter has not been added."));
        }

        /// <summary>
        /// Same rule for signature presenters: nothing is built here, and a missing entry throws.
        /// </summary>
        public IMaybe<ISignatureFullscreenPresenter> GetSignaturePresenter(SignatureInstanceId instanceId)
        {
            return _signatureFullscreenPresenter.Get(
                instanceId,
                _ => throw new ProgrammerSanityException("Signature presenter has not been added."));
        }

        /// <summary>
        /// The cached annotation presenter is wrapped in a maybe. A missing entry throws rather
        /// than giving none.
        /// </summary>
        public IMaybe<IAnnotationPresenter> GetCameraAnnotationPresenter(CameraInstanceId instanceId)
        {
            return _cameraAnnotationPresenter.Get(
                    instanceId,
                    _ => throw new ProgrammerSanityException("The annotation bridge has not been added."))
                .ToMaybe();
        }

        /// <summary>
        /// Same as the camera variant, keyed by the gallery file's Guid.
        /// </summary>
        public IMaybe<IAnnotationPresenter> GetGalleryAnnotationPresenter(Guid instanceId)
        {
            return _galleryFileAnnotationPresenter.Get(
                    instanceId,
                    _ => throw new ProgrammerSanityException("The annotation bridge has not been added."))
                .ToMaybe();
        }

        /// <summary>
        /// Unlike the cached getters, this lookup never throws: it gives Some for a stored errand
        /// list and None otherwise.
        /// </summary>
        public IMaybe<ISubTaskErrandListPresenter> GetErrandListPresenter(Guid errandListId)
        {
            if (_subTaskErrandListPresenters.TryGetValue(errandListId, out var errandListPresenter))
                return errandListPresenter.ToSome();

            return new None<ISubTaskErrandListPresenter>();
        }

        /// <summary>
        /// Picks the wedge listener from the WedgeListenerMode preference. The timing values passed
        /// below are used exactly as written.
        /// </summary>
        public IWedgeScannerListener GetWedgeScannerListener()
        {
            if (_preferences.WedgeListenerMode == (int)ScannerWedgeListenerMode.PreSuffix)
            {
                // Prefix and suffix both come from "SuffixKey". The prefix is the stored value,
                // and the suffix is the same value except that "{" becomes "}". With nothing
                // stored, both are ";". Example: stored "{" gives '{' and '}'; stored "#" gives
                // '#' twice. char.Parse throws FormatException unless the string is exactly one
                // character.
                return new TimerPrefixSuffixWedgeScannerListener(
                    () => DateTime.Now,
                    0.5,
                    char.Parse(_preferencesStore.GetString("SuffixKey").Otherwise(";")),
                    char.Parse(_preferencesStore.GetString("SuffixKey").Match(
                        s => s == "{" ? "}" : s,
                        () => ";")));
            }

            if (_preferences.WedgeListenerMode == (int)ScannerWedgeListenerMode.Enter)
            {
                // Enter mode ends a scan at a carriage return.
                return new SuffixScannerListener(
                    () => DateTime.Now,
                    0.2,
                    '\r');
            }

            // Any other mode gets a composite with no listeners, so no scans are detected.
            return new CompositeWedgeScannerListener(Array.Empty<IWedgeScannerListener>());
        }

        private Translations GetCurrentTranslations()
        {
            return GetUserCurrentTranslations(_applicationStateContainer);
        }

        /// <summary>
        /// Gives the session translations, or the static defaults when there is no session or the
        /// reader is null, as it is inside Create before the container is assigned.
        /// </summary>
        private static Translations GetUserCurrentTranslations(IApplicationStateReader stateReader)
        {
            return stateReader
                ?.ReadRuntimeSession()
                .Select(s => s.FlowSession.Translations)
                .Otherwise(_defaultTranslations)
                ?? _defaultTranslations;
        }

        /// <summary>
        /// Passed as a delegate to LogOutAuthChallengeHandler, so the message is built with the
        /// translations current when the challenge happens.
        /// </summary>
        private string AuthChallengeError()
        {
            return new NetworkStrings(GetCurrentTranslations()).AuthChallengeError;
        }

        /// <summary>
        /// GPS and external-app strings receive GetCurrentTranslations as a delegate and read
        /// translations when used. The other string sets use the translations passed in, which may
        /// be null. Preview strings get a lambda over that same passed value. The show and open
        /// callbacks come from the caller.
        /// </summary>
        private IControlPresenterFactory CreateControlPresenterFactory(
            IErrorDispatcher errorDispatcher,
            Translations? translations,
            Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> gridsShowAllAction,
            Action<GridInstanceId, GridRowId, IGridDetailPresenter> gridOpenRowAction,
            Action<ListSelectionInstanceId, IListSelectionListPresenter> listShowAction,
            Action<SignatureInstanceId, ISignatureFullscreenPresenter> signatureShowAction,
            Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> cameraAnnotationShowAction,
            Action<Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType> galleryAnnotationShowAction,
            Action<Guid> openSubworkflowAction,
            Action<Guid, ISubTaskErrandListPresenter> showErrandListAction)
        {
            return new ControlPresenterFactory(
                ControlMode,
                AnnotationSupport.Supported,
                new ControlPresenterStrings(
                    new FileGalleryStrings(translations),
                    new CameraStrings(translations),
                    new GpsStrings(GetCurrentTranslations),
                    new ListSelectionStrings(translations),
                    new GridStrings(translations),
                    new CalendarStrings(translations),
                    new ImageViewerStrings(translations),
                    new UserStepStrings(translations),
                    new SignatureStrings(translations),
                    new MenuSelectionStrings(translations),
                    new TimePickerStrings(translations),
                    new DateTimeStrings(translations),
                    new ExternalAppServiceStrings(GetCurrentTranslations)),
                new CameraScannerService(),
                new CameraService(),
                new WebFileProviderService(),
                new FilePickerService(),
                new FilePreviewHandlerService(_jsRuntime),
                new FileResizerService(_exceptionCaughtLogger),
                new FileReaderService(),
                _locationService,
                _linkHandlingService,
                _externalAppHandlingService,
                _preferences,
                gridsShowAllAction,
                gridOpenRowAction,
                listShowAction,
                signatureShowAction,
                cameraAnnotationShowAction,
                galleryAnnotationShowAction,
                openSubworkflowAction,
                showErrandListAction,
                new NullNfcReaderService(),
                CreateErrorFeedbackService(),
                errorDispatcher,
                _dialogViewer,
                new FilePreviewStrings(() => translations),
                new UIThreadRunner());
        }

        /// <summary>
        /// Replaces the whole start info, including its inbox id.
        /// </summary>
        public void SetExecutionStartInfo(ExecutionStartInfo executionStartInfo)
        {
            _startedExecutionState.Set(executionStartInfo.ToSome());
        }

        public void RemoveErrandListPresenter(Guid errandListId)
        {
            if (_subTaskErrandListPresenters.ContainsKey(errandListId))
                _subTaskErrandListPresenters.Remove(errandListId);
        }

        /// <summary>
        /// A job id keeps the inbox id of the current start info and replaces only the execution
        /// id. Example: with inbox A stored, id J stores (J, A); with no start info stored, the
        /// inbox id is none. A null id resets the state.
        /// </summary>
        public void SetExecutionJobInfo(Guid? id)
        {
            if (id.HasValue)
            {
                _startedExecutionState.Set(new ExecutionStartInfo(
                    id.Value,
                    _startedExecutionState.Get()
                        .Select(s => s.InboxId)
                        .Otherwise(Actually.No<Guid>)).ToSome());
            }
            else
            {
                _startedExecutionState.Reset();
            }
        }

        public bool HasSession()
        {
            return _applicationStateContainer.ReadRuntimeSession().IsSome();
        }

        public bool HasContact()
        {
            return _applicationStateContainer.ReadFlowServerContact().IsSome();
        }

        /// <summary>
        /// Returns false without a server contact. Returns true when the current session already
        /// belongs to this sitting. Otherwise a fresh login bridge restores the sitting, and the
        /// result reports whether that succeeded.
        /// </summary>
        public async Task<bool> TryRestoreSession(Guid sitting)
        {
            var server = _applicationStateContainer
                .ReadFlowServerContact()
                .Otherwise(() => null);

            if (server is null)
                return false;

            if (_applicationStateContainer.ReadRuntimeSession().TryGetValue(out var session) && session.SittingKey == sitting)
                return true;

            return (await CreateLoginViewBridge(server)
                .RestoreSession(sitting))
                .IsSuccess();
        }

        /// <summary>
        /// Starts a workflow or an inbox task for a portal request and navigates to its execution
        /// route. Any problem surfaces as ProgramExecutionException, and a session is required.
        /// </summary>
        public async Task ProcessStartPortalRequest(Guid? workflowId,
            Guid? inboxId,
            string? inboxTaskId,
            string? tableData,
            IDictionary<string, string?>? tableOperationParameters,
            string proxyUrl,
            List<string> externals)
        {
            CheckForLocaleChange();
            var session = GetCurrentRuntimeSessionOrFail();

            // Proxy settings are written onto the session itself. Null externals give a null set,
            // and duplicate entries collapse in the HashSet.
            session.ProxyUrlOrNull = proxyUrl;
            session.ProxyExternalsOrNull = externals != null ? new HashSet<string>(externals) : null;

            var bridge = _currentHomeViewBridge.Get(session.SittingKey, _ => CreateHomeViewBridge(session));

            // Reloads on the first portal request, and again whenever the requested workflow is
            // missing from the startable workflows, for example after a workflow was added on the
            // server. A failed reload throws and leaves the flag unchanged.
            if (!_portalSetupInitialized || !session.Menus.AllStartableWorkflows.Any(w => w.Identity.Equals(workflowId)))
            {
                var reloadResult = await bridge.Reload();

                if (reloadResult.IsFailure())
                {
                    throw new ProgramExecutionException(
                        "Was unable to process the execution request, " +
                        "was unable to fetch workflows.");
                }

                _portalSetupInitialized = true;
            }

            // A workflow id wins over inbox data. The workflow must be startable after the reload,
            // otherwise the request fails.
            if (workflowId.HasValue)
            {
                if (!session.Menus.AllStartableWorkflows.Any(w => w.Identity.Equals(workflowId)))
                {
                    throw new ProgramExecutionException(
                        "Was unable to process the execution request, " +
                        "workflow was not found.");
                }

                (await bridge.StartWorkflow(workflowId.Value, tableData, tableOperationParameters)).Match(
                    () =>
                    {
                        // After a successful start, the job id is looked up on the bridge, stored
                        // as the execution job, and used for the route "execution/{jobId}".
                        if (bridge.JobIdOfStartedWorkflow(workflowId.Value).TryGetValue(out var jobId))
                        {
                            SetExecutionJobInfo((Guid)jobId);
                            _navigationManager.Navigate($"execution/{jobId}");
                        }
                        else
                        {
                            throw new ProgramExecutionException(
                                "Failed to start workflow...");
                        }
                        // The value only satisfies Match, which needs a result from both branches;
                        // it is discarded.
                        return 0;
                    },
                    (failure) =>
                    {
                        // The failure's own message is used for the first case. The other three
                        // cases get fixed texts, one of them saying the session is in use by
                        // another application.
                        throw new ProgramExecutionException(
                            failure.Match(
                               error => error.Message,
                               _ => "User session is used by another application",
                               _ => "Failed to start workflow...",
                               _ => "Failed to start workflow..."));
                    });
            }
            else if (inboxId.HasValue && !string.IsNullOrEmpty(inboxTaskId))
            {
                // An inbox task needs both the inbox and the task id to exist on the bridge before
                // it is started.
                if (!bridge.InboxExist(inboxId.Value))
                {
                    throw new ProgramExecutionException(
                        "Was unable to process the execution request, " +
                        "inbox was not found.");
                }

                if (!bridge.TasksInInbox(new Presenter.Home.InboxId(inboxId.Value)).Any(tId => tId.Equals(new InboxTaskId(inboxTaskId))))
                {
                    throw new ProgramExecutionException(
                        "Was unable to process the execution request, " +
                        "inbox task was not found.");
                }

                (await bridge.StartInboxItem(
                    new Presenter.Home.InboxId(inboxId.Value),
                    new InboxTaskId(inboxTaskId))).Match(
                    () =>
                    {
                        // As with workflows, a successful start is followed by a job id lookup,
                        // and a missing id throws.
                        if (bridge.JobIdOfStartedInboxTask(
                            new Presenter.Home.InboxId(inboxId.Value),
                            new InboxTaskId(inboxTaskId)).TryGetValue(out var jobId))
                        {
                            SetExecutionJobInfo((Guid)jobId);
                            _navigationManager.Navigate($"execution/{jobId}");
                        }
                        else
                        {
                            throw new ProgramExecutionException(
                                "Failed to start inbox task...");
                        }
                        return 0;
                    },
                    (failure) =>
                    {
                        throw new ProgramExecutionException(
                            failure.Match(
                               error => error.Message,
                               _ => "User session is used by another application",
                               _ => "Failed to start workflow...",
                               _ => "Failed to start workflow..."));
                    });
            }
            else
            {
                // Reached when no workflow id is given and the inbox id or task id is absent or
                // empty.
                throw new ProgramExecutionException(
                    "Was unable to process the execution request, " +
                    "request was invalid.");
            }
        }

        public SoundService GetSoundService()
        {
            return _soundService;
        }

        /// <summary>
        /// Row count per page comes from preferences storage together with the preferences.
        /// </summary>
        public IGridRowProvider CreateGridRowPerPageProvider()
        {
            return new GridRowProvider(_preferencesStorage, _preferences);
        }

        public IUserStepExpandedProvider CreateUserStepExpandedProvider()
        {
            return new UserStepExpandedProvider(_preferencesStorage, _preferences);
        }

        public IWebLinkHandlingService CreateWebLinkHandlingService()
        {
            return new WebLinkHandlingService(_applicationStateContainer, _webLinkState);
        }

        /// <summary>
        /// Select is used only for its side effect: it sets the injectable token on the current
        /// session. Without a session nothing happens.
        /// </summary>
        public void SetInjectableToken(IMaybe<SharedOpenIdAuthenticationInfo> injectedToken)
        {
            GetCurrentRuntimeSession().Select(session =>
            {
                return session.InjectableAccessToken = injectedToken;
            });
        }

        /// <summary>
        /// Builds the presenter on the current server contact, so it throws when none is stored.
        /// </summary>
        public IEnvironmentInfoView<string> CreateEnvironmentViewModel()
        {
            return new EnvironmentViewModel<string>(
                CreateEnvironmentViewPresenter(),
                new EnvironmentStrings(GetCurrentTranslations()));
        }

        /// <summary>
        /// Acts only when an execution start info is stored. It then needs a session and stops that
        /// execution through the cached home view bridge.
        /// </summary>
        public async Task TryCancelJob()
        {
            RuntimeSession session;
            if (_startedExecutionState.Get().TryGetValue(out var executionStartInfo))
            {
                session = GetCurrentRuntimeSessionOrFail();

                var bridge = _currentHomeViewBridge.Get(
                    session.SittingKey, _ => CreateHomeViewBridge(session));

                await bridge.StopExecution(executionStartInfo.ExecutionId);
            }
        }

        public IEnvironmentInfoPresenter<string> CreateEnvironmentViewPresenter()
        {
            return new EnvironmentInfoPresenter<string>(
                new EnvironmentInfoBridge(
                    GetCurrentServerContactOrFail()),
                _qrCodeGenerator);
        }

        /// <summary>
        /// True only when the stored parameters carry a user id that is not blank.
        /// </summary>
        public bool HasCredentialsViewPerm()
        {
            return !string.IsNullOrWhiteSpace(_credentialViewParams?.UserId);
        }

        public void SetExternalCredentialsStartInfo(CredentialViewParams credentialViewParams)
        {
            _credentialViewParams = credentialViewParams;
        }

        /// <summary>
        /// Uses only a login bridge already cached for the current server address and never builds
        /// one. Without a cached bridge it throws. Thief, logged-out and auth-challenge errors are
        /// ignored here, and only plain errors show a dialog.
        /// </summary>
        public ICredentialsViewPresenter CreateExternalCredentialsViewPresenter()
        {
            var server = GetCurrentServerContactOrFail();

            return _currentLoginViewBridge.Get(
                        server.FlowClient.ServerAddress)
                    .Select(bridge => new CredentialsViewPresenter(
                        _credentialViewParams.UserId,
                        _credentialViewParams.Type,
                        _credentialViewParams.Bearer,
                        bridge,
                        new DispatchingLoginViewMutator(
                            new ResourceCleanUpLoginViewMutator(
                                bridge,
                                CleanUpAtLogin),
                            new ErrorDispatcher(
                                new NullConsequenceHandler<ThiefConsequence>(),
                                new ErrorMessageConsequenceHandler(_dialogViewer),
                                new NullConsequenceHandler<LoggedOutConsequence>(),
                                new NullConsequenceHandler<AuthChallengeConsequence>())),
                        _externalScanner
                        ))
                    .Otherwise(() =>
                    {
                        throw new ProgrammerSanityException("Failed to create External credentials view presenter");
                    });
        }

        /// <summary>
        /// The connect result is not checked directly. Success is judged by whether a server
        /// contact exists afterwards. The login then uses the public user name with an empty
        /// collection and an empty string, and the method returns whether that login succeeded.
        /// </summary>
        public async Task<bool> PreparePublicUser(string serverAddress, string publicUserName)
        {
            await _appBridge.Connect(new FlowServerAddress(serverAddress));

            if (!_applicationStateContainer.ReadFlowServerContact().TryGetValue(out var server))
            {
                return false;
            }

            return (await CreateLoginViewBridge(server).LogIn(publicUserName, [], string.Empty)).IsSuccess();
        }
    }
}
