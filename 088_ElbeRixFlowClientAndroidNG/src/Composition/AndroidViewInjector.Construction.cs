/*
 * Builds every long-lived client service once, in the constructor, from the application object.
 * The order follows the dependencies. Preferences, translations and device status come first, then
 * the sign-in pieces. Next, the stored client state is loaded synchronously on a pool thread,
 * followed by the services that read that state, then file, camera, scanner, sound and image
 * services, the offline queue timer and the presenter proxies. The Inject methods give screens
 * their presenters from these proxies. A screen is dismissed or ejected when there is nothing for
 * it to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.DotNet.Storage;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Logging;
using ElbeRix.Flow.Client.Android.NG.Scanner;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.CameraServices;
using ElbeRix.Flow.Client.Android.NG.Shared.DeepLinking;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.FileProviders;
using ElbeRix.Flow.Client.Android.NG.Shared.Gps;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Logout;
using ElbeRix.Flow.Client.Android.NG.Shared.Network;
using ElbeRix.Flow.Client.Android.NG.Shared.Thief;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Impl.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Impl.Preferences.DefaultsProvider;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.NG.Preferences;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Impl.Authentication;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
using ElbeRix.Flow.Client.Presenter.Impl.Home;
using ElbeRix.Flow.Client.Presenter.Impl.HomeNav;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using FFImageLoading;
using IdentityModel.OidcClient;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
	/// <summary>
	/// The composition root's wiring: the device services, the client state and the presenters'
	/// shared parts, made once when the app starts.
	/// </summary>
	public partial class AndroidViewInjector
	{
		/// <summary>The address the identity provider returns to after a browser sign-in or sign-out.</summary>
		public const string OidcCallbackUrl = "se.elberix.flow.ng://oidc-callback";

		/// <summary>
		/// The application itself serves as the Context for every service built here; services that
		/// must reach a screen get TopActivityContainer instead.
		/// </summary>
		public AndroidViewInjector(global::Android.App.Application application)
		{
			Context context = application;
			TopActivityContainer = new TopActivityContainer();
			_exceptionCaughtLogger = new AppCenterExceptionCaughtLogger(new ExceptionCaughtLogger());
			_serializer = new JsonDotNetSerializer();
			_dialogBroadcastSender = new DialogBroadcastSender(context);
			_thiefBroadcastSender = new ThiefBroadcastSender(context);
			_thiefState = new ThiefState();
			_loggingOutState = new LoggingOutState();
			_scannerIntention = new ScannerIntention();
			_preferencesStore = new PreferencesStore(context, _exceptionCaughtLogger);
			// Most keys come from string resources, so they match what the preference screens
			// write; the rest are property names. The keys are passed by position, so their order
			// must follow the constructor's parameters.
			_preferenceKeyCollection = new PreferenceKeyCollection(
				context.GetString(Resource.String.PreferencesLanguage_Key),
				context.GetString(Resource.String.PreferencesAutoReload_Key),
				context.GetString(Resource.String.PreferencesKeyboardCompatibility_Key),
				context.GetString(Resource.String.PreferencesKeepAliveConnection_Key),
				context.GetString(Resource.String.PreferencesVibrationOnError_Key),
				context.GetString(Resource.String.PreferencesSoundOnError_Key),
				context.GetString(Resource.String.PreferencesCameraGpsPosition_Key),
				context.GetString(Resource.String.PreferencesShowWorkflowAnimation_Key),
				context.GetString(Resource.String.PreferencesAutoFocusInputField_Key),
				context.GetString(Resource.String.PreferencesStaticTextFocusable_Key),
				context.GetString(Resource.String.PreferencesFullscreenMode_Key),
				nameof(IPreferences.NumberOfGridRows),
				nameof(IPreferences.Suffix),
				nameof(IPreferences.WedgeListenerMode),
				nameof(IPreferences.UserStepExpandedPerDefault),
				context.GetString(Resource.String.PreferencesSoundOnCheckpoint_Key),
				nameof(IPreferences.ScrollBarSize),
				nameof(IPreferences.PerformanceMeasurementMode),
				nameof(IPreferences.MachineStepConnectionTimeout));
			// The default language is the device locale's language, or "en" when that is null.
			_defaultPreferences = new DefaultPreferences(Java.Util.Locale.Default.Language ?? "en");
			// Each preference is read from the store, falling back to the defaults when the store
			// has no value for its key.
			_preferences = new PreferencesFromStoreWithDefaults(_preferencesStore, _defaultPreferences, _preferenceKeyCollection);
			_lockedPreferenceKeys = new LockedPreferencesFromStore(_preferencesStore, _serializer, _exceptionCaughtLogger);
			// These translations use the language code read here at startup.
			_defaultTranslations = new Translations(_preferences.LanguageCode);
			_appConfigurationService = new AppConfigurationService(context, "server", "user");
			_walkLoggerService = new WalkLoggerService(_preferences, new WalkLogger());
			_userIdMemory = new PersistentUserIdMemory(_preferencesStore);
			_onlinenessProvider = new OnlinenessStatusProvider((global::Android.Net.ConnectivityManager)context.GetSystemService(Context.ConnectivityService));
			_deepLinkService = new DeepLinkService(new DeepLinkUrlDecoder());
			_logoStore = new LogoStore(context.FilesDir.Path);

			_authenticationState = new AuthenticationState();
			_browserCallbackSubscriber = new SingleSubscriber<OpenUrlInfo>();
			_browserCallbackHandler = new BrowserCallbackHandler(_browserCallbackSubscriber, _authenticationState);
			_loginConfigHandler = new LoginConfigHandler();
			// One OIDC client factory is shared by login and token refresh. It is given the
			// callback address above, the handler that receives browser returns and the
			// logging-out state.
			var oidcClientFactory = new OidcClientFactory(options => new OidcClient(options), OidcCallbackUrl,
				_browserCallbackHandler, _loggingOutState);
			_oidcLoginHandler = new OidcLoginHandler(oidcClientFactory);

			// The client state needs the HTTP channels, whose token refresh reads the state back:
			// the refresh handler reaches it through the container once that exists.
			ApplicationStateContainer state = null;
			// The lambda reads the captured variable at call time, so any call made before the
			// state is loaded sees no session.
			_authenticationContainer = new AuthenticationContainer(() => state?.ReadRuntimeSession() ?? Actually.No<RuntimeSession>());
			// The put lambda dereferences the state directly, so it may run only after the
			// container has been assigned below.
			_oidcRefreshHandler = new OidcRefreshHandler(() => state?.ReadRuntimeSession() ?? Actually.No<RuntimeSession>(),
				session => state.PutSession(session), _oidcLoginHandler, _loginConfigHandler,
				oidcClientFactory,
				new OidcReAuthenticator(_oidcLoginHandler));
			// All stored data lives in the app's files folder; the state gets the "state"
			// subsector of this root.
			var rootStorage = new PersistentStorage(new FileStore(context.FilesDir.Path));
			var clientContext = GetClientContextFactory(_preferences, _preferencesStore, context, _onlinenessProvider).CreateContext();
			// The stored state is read away from the main thread, which is busy starting the app. It has a
			// subsector of its own, as saving it empties its storage (the workflows stay beside it).
			state = Task.Run(() => ApplicationStateContainer.Create(clientContext, rootStorage.Subsector("state"), new SecureStorage(), _exceptionCaughtLogger))
				.GetAwaiter().GetResult();
			// From here on, the lambdas above that read the state see the loaded container.
			_applicationStateContainer = state;

			// The bridge makes a FlowClient per server address with the shared client context; the
			// state container fills two of its parameters.
			_appBridge = new AppBridge(a => new FlowClient(a.Address, clientContext), state, state, _defaultTranslations, _exceptionCaughtLogger,
				new ExceptionCatcher(), _oidcLoginHandler, _loginConfigHandler, _authenticationContainer, _userLoggedInState);
			// The session is read through the container's method, so each token update uses
			// whichever session is current.
			_pushTokenService = new PushTokenService(_preferencesStore, FcmTokenKey, state.ReadRuntimeSession);
			_logOutInvoker = new OpenIdLogoutInvoker(_appBridge, new LogoutBroadcastSender(context, _appBridge));
			// Taking a session back needs the bridge, the push tokens, dialogs and the thief
			// screen state together.
			_takeBackSessionInvoker = new TakeBackSessionInvoker(_appBridge, _pushTokenService, _dialogBroadcastSender, _thiefState);
			_requestCredentialService = new RequestCredentialService<FlowSession>(_authenticationContainer, new CredentialRequestBroadcastSender(context), _dialogBroadcastSender);
			_authenticationHandler = new AuthenticationHandler(null);
			// The resolver gets the state container twice, for two of its roles, plus onlineness,
			// the handlers and the browser callbacks.
			_authenticationResolver = new AuthenticationResolver(_onlinenessProvider, _exceptionCaughtLogger, state, state, _authenticationHandler, _browserCallbackHandler);
			// The start screen is chosen from the loaded state.
			ApplicationStartPicker = new ApplicationStartPicker(state);

			// A single permission handler, reaching the top activity, serves files, camera, GPS
			// and Bluetooth.
			_permissionHandler = new PermissionHandler(TopActivityContainer);
			_fileProviderService = new FileProviderService(_exceptionCaughtLogger);
			_filePicker = new FilePicker(TopActivityContainer, _exceptionCaughtLogger, _permissionHandler, _fileProviderService);
			// Preview errors go to one dispatcher with four consequence handlers: thief broadcast,
			// error dialog, logged-out dialog followed by logout, and auth challenge followed by
			// logout.
			_filePreviewHandler = new FilePreviewHandler(TopActivityContainer, _exceptionCaughtLogger,
				new ErrorDispatcher(new ThiefConsequenceHandler(_thiefBroadcastSender), new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
					new LoggedOutConsequenceHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut),
					new LogOutAuthChallengeHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut, AuthChallengeError)),
				_permissionHandler, new FilePreviewStrings(GetCurrentTranslations));
			_fileResizer = new FileResizer();
			_fileReader = new FileReader();
			// The factory picks the GPS service for this device; its strings follow the current
			// translations.
			_gpsService = GpsServiceFactory.GetGpsService(context, _permissionHandler, new GpsStrings(GetCurrentTranslations));
			// The camera shares the file provider with the file picker, and it uses GPS and
			// preferences for photo positions.
			_cameraService = new CameraService(TopActivityContainer, _exceptionCaughtLogger, _permissionHandler, _fileProviderService, _gpsService, _preferences);
			_cameraScannerService = new CameraScannerService(_exceptionCaughtLogger, application, new CameraScannerServiceStrings(GetCurrentTranslations), _permissionHandler);
			// The factory chooses the external scanner from what the device offers, given the
			// package manager, storage and a Bluetooth scanner.
			_externalScanner = new ExternalScannerFactory(new MainLooperRunner(), context.PackageManager, application, rootStorage,
				_serializer, _exceptionCaughtLogger, new BluetoothDcsZebraScanner(new MainLooperRunner(), application)).GetExternalScanner();
			_linkService = new LinkHandlingService(context);
			_externalStateSaver = new ExternalStateService(_preferencesStore);
			_externalAppHandlingService = new ExternalAppHandlingService(TopActivityContainer, ExternalClient.Android, _externalStateSaver,
				new ExternalAppServiceStrings(GetCurrentTranslations));
			_soundService = new SoundService(context, _exceptionCaughtLogger);
			// The image loader is the library's shared instance, not a new one.
			_imageService = ImageService.Instance;

			_iconSizer = new IconSizer(context.Resources.DisplayMetrics);
			_iconResolver = new IconResolver(context, new IconStringResourceIdMapper(context), Resource.Drawable.ic_flow);
			// The memory-limited cache is given a limit of 8 * 1024 * 1024 = 8,388,608.
			_bitmapCache = new BitmapCache(new MemoryLimitedBitmapCache(8 * 1024 * 1024));
			// The caching source sits in front of the stream source, which loads the logo from the
			// logo store and falls back to the default logo.
			_cacheLogoSource = new CachingLogoSource<Bitmap>(_bitmapCache, new StreamLogoSource<Bitmap, System.IO.Stream>(
				new StreamImageLoader(_exceptionCaughtLogger), new DefaultLogoSource(context), _logoStore,
				new StreamImageResolver(_exceptionCaughtLogger, new DefaultLogoSource(context))));

			_suitcaseStatusManager = new SuitcaseStatusManager(new MainLooperRunner());
			// Each queue run reads the current session. For each group in a copy of its queue, it
			// takes that group's bucket or null, so groups A and B with no bucket for B give [A's
			// bucket, null]. With no session the list is empty.
			_queuedTransactionSender = new QueuedTransactionSender(
				new QueueWorkerBridge(() => state.ReadRuntimeSession().Select(s => (IReadOnlyCollection<Runtime.Queue.QueueBucket>)s.GetQueueCopy().Groups
					.Select(g => s.GetQueueBucket(g.Id).Otherwise(() => null)).ToList()).Otherwise(new List<Runtime.Queue.QueueBucket>())),
				_onlinenessProvider);
			// The interval is 10 s, or 10,000 ms; Elapsed fires on a thread-pool thread. The timer
			// starts here and is never stopped in this code.
			_offlineQueueTimer = new System.Timers.Timer(TimeSpan.FromSeconds(10).TotalMilliseconds);
			// As in the web client, every tick sends the queue (the sender does nothing while offline).
			_offlineQueueTimer.Elapsed += (_, _) => _queuedTransactionSender.Run();
			_offlineQueueTimer.Start();
			_gridViewModeProvider = new GridViewModeProvider();
			_executionAbortReceiver = new SingleReceiverAsync();
			_sessionStateService = new SessionStateService();
			_reloadRequestState = new ReloadRequestState();
			_pickDeviceReceiver = new SingleReceiver();
			_triggerContainer = new TriggerContainer<UserStepRestingStateId>();
			_memoryCache = new SignatureMemoryCache();

			// The remembered BLE devices are looked up for the user id read at each use.
			_bleDeviceMemory = new BleDeviceMemory(() => GetCurrentUserId().Otherwise(string.Empty), _preferencesStore, _serializer, _exceptionCaughtLogger);
			_bluetoothService = new BluetoothService(new BluetoothAdapterFactory(), new BluetoothStrings(GetCurrentTranslations),
				new BluetoothPermissionHandler(TopActivityContainer, _permissionHandler), _exceptionCaughtLogger);
			// When a device must be chosen, the intention publishes to the pick receiver, which
			// opens the picker screen.
			_bleIntention = new BleIntention(_bluetoothService, _bleDeviceMemory, () => _pickDeviceReceiver.Publish(), _dialogBroadcastSender);

			// Each proxy's first type argument is the key a screen passes to get its presenter.
			_unconnectedViewPresenter = new ReuseProxy<string, IUnconnectedViewPresenter>();
			_loginViewPresenter = new ReuseProxy<string, ILoginViewPresenter>();
			_credentialViewPresenter = new ReuseProxy<CredentialsViewData, ICredentialsViewPresenter>();
			_currentLoginViewBridge = new ReuseProxy<string, LoginViewBridge>();
			_currentHomeViewBridge = new ReuseProxy<Guid, HomeViewBridge>();
			_currentHomeNavControllerBridge = new ReuseProxy<Guid, HomeNavControllerBridge>();
			_executionViewPresenter = new ReuseProxy<ExecutionStartInfo, IExecutionViewPresenter>();
			_homeNavViewPresenter = new ReuseProxy<Guid, IHomeNavControllerPresenter>();
			_homeViewPresenter = new ReuseProxy<Guid, IHomeViewPresenter>();
			_envViewPresenter = new ReuseProxy<Guid, IEnvironmentInfoPresenter<Bitmap>>();
			_inboxViewPresenter = new ReuseProxy<InboxMenuInfo, IInboxPresenter>();
			_offlineViewPresenter = new ReuseProxy<Guid, IOfflineViewPresenter>();
			_notificationViewPresenter = new ReuseProxy<Guid, INotificationViewPresenter>();
			// Pinned-step memories and errand-list presenters are kept in plain dictionaries keyed
			// by Guid.
			_pinnedStepMemories = new Dictionary<Guid, IPinnedStepMemory>();
			_errandListPresenters = new Dictionary<Guid, ISubTaskErrandListPresenter>();
			_listFullscreenPresenter = new ReuseProxy<ListSelectionInstanceId, IMaybe<IListSelectionListPresenter>>();
			_signatureFullscreenPresenter = new ReuseProxy<SignatureInstanceId, IMaybe<ISignatureFullscreenPresenter>>();
			_gridPresenter = new ReuseProxy<GridInstanceId, IMaybe<GridContainer>>();
			_gridDetailPresenter = new ReuseProxy<GridRowId, IMaybe<IGridDetailPresenter>>();
			_cameraAnnotationPresenter = new ReuseProxy<CameraInstanceId, IMaybe<IAnnotationPresenter>>();
			_galleryFileAnnotationPresenter = new ReuseProxy<Guid, IMaybe<IAnnotationPresenter>>();
			_bleDevicePickerPresenter = new ReuseProxy<(ServiceId, CharacteristicId), IBleDevicePickerPresenter>();

			// Set last, so the flag reads true only once every field above is assigned.
			IsInjectorInstantiated = true;
		}

		/// <summary>
		/// With a pending device request, the picker gets the presenter the proxy gives for that
		/// request; with none, the fragment dismisses itself.
		/// </summary>
		public void Inject(BleDevicePickerFragment fragment)
		{
			// The picker serves the device request the Bluetooth intention is waiting for; with none
			// running there is nothing to pick for.
			_bleIntention.GetRequest().Switch(
				request => fragment.Inject(_bleDevicePickerPresenter.Get(request, CreateDevicePickerPresenter)),
				fragment.Dismiss);
		}

		public void Inject(ZebraScannerFragment fragment)
		{
			// This client holds no Bluetooth scanner manager: the Zebra pairing screen shows none.
			fragment.Inject(new NullBluetoothScannerManager(), new MainLooperRunner(),
				new BluetoothPermissionHandler(TopActivityContainer, _permissionHandler), new ExternalScannerStrings(GetCurrentTranslations));
		}

		/// <summary>
		/// The fallback factory yields no presenter. The activity is injected only when the proxy
		/// gives one for this camera, and ejected otherwise.
		/// </summary>
		public void Inject(CameraInstanceId cameraInstanceId, AnnotationActivity activity)
		{
			_cameraAnnotationPresenter.Get(cameraInstanceId, _ => Actually.No<IAnnotationPresenter>())
				.Switch(activity.Inject, activity.Eject);
		}

		public void Inject(Guid galleryInstanceId, AnnotationActivity activity)
		{
			// The same rule as for cameras holds, keyed by the gallery instance.
			_galleryFileAnnotationPresenter.Get(galleryInstanceId, _ => Actually.No<IAnnotationPresenter>())
				.Switch(activity.Inject, activity.Eject);
		}
	}
}
