/*
 * Builds the presenters, bridges and helper services for each Android screen and background
 * service of the client, and hands them over through one Inject overload per activity, fragment or
 * service. Most presenters are kept in ReuseProxy fields keyed by server address, sitting key,
 * inbox or control instance id, so a view that Android recreates gets the presenter already built
 * for the same key. The execution presenter is the hub for nested screens: its callbacks store a
 * control's sub-presenter under an id and then publish that id, and the fullscreen activity opened
 * for it looks the presenter up by the same id, ejecting itself when none is stored. Session-bound
 * screens read the current RuntimeSession from _applicationStateContainer and throw
 * ProgrammerSanityException when there is none, while the unconnected, login and notification
 * screens can run without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using AndroidX.Fragment.App;
using FFImageLoading;
using IdentityModel.OidcClient;
using ElbeRix.Flow.Client.Android.NG.EnvironmentInfo;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Client.Android.NG.Home.Offline;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Login.Credential;
using ElbeRix.Flow.Client.Android.NG.Notifications;
using ElbeRix.Flow.Client.Android.NG.Preferences;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.CameraServices;
using ElbeRix.Flow.Client.Android.NG.Shared.DeepLinking;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.FileProviders;
using ElbeRix.Flow.Client.Android.NG.Shared.Gps;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Network;
using ElbeRix.Flow.Client.Android.NG.Scanner;
using ElbeRix.Flow.Client.Android.NG.Shared.Thief;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Cloud;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
using ElbeRix.Flow.Client.Presenter.Impl.Home;
using ElbeRix.Flow.Client.Presenter.Impl.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl.HomeNav;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Impl.Preferences;
using ElbeRix.Flow.Client.Presenter.Impl.Preferences.DefaultsProvider;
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
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Shared.SessionService;
using ElbeRix.Flow.Client.Presenter.Shared.SoundService;
using ElbeRix.Flow.Client.Presenter.Sync;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Queue2;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using Plugin.SecureStorage;
using Xamarin.Android.Net;
using ZXing.Common;
using EnvironmentInfoBridge = ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo.EnvironmentInfoBridge;
using AButton = Android.Widget.Button;
using CalendarStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.CalendarStrings;
using CameraStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.CameraStrings;
using ExecutionStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.ExecutionStrings;
using FileGalleryStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.FileGalleryStrings;
using GpsStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.GpsStrings;
using GridStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.GridStrings;
using InboxStrings = ElbeRix.Flow.Client.Presenter.Impl.Home.InboxStrings;
using SignatureStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.SignatureStrings;
using TimePickerStrings = ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.TimePickerStrings;
using DateTimeStrings = ElbeRix.Flow.Client.Presenter.Impl.DateTimeStrings;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic;
using ElbeRix.Flow.Client.Presenter.Impl.Authentication;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;
using PreferencesStrings = ElbeRix.Flow.Client.Presenter.Impl.Preferences.PreferencesStrings;
using ElbeRix.Flow.Client.Presenter.Impl.Notification;
using ElbeRix.Flow.Engine.Runtime.State;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
	public partial class AndroidViewInjector : IViewInjector
	{
		private const string FcmTokenKey = "FCM_PUSH_NOTIFICATION_TOKEN_KEY";
		private readonly DialogBroadcastSender _dialogBroadcastSender;
		private readonly OpenIdLogoutInvoker _logOutInvoker;
		private readonly ITakeBackSessionInvoker _takeBackSessionInvoker;
		private readonly LogoStore _logoStore;
		private readonly ApplicationStateContainer _applicationStateContainer;
		private readonly AppBridge _appBridge;
		private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
		private readonly PermissionHandler _permissionHandler;
		private readonly CameraService _cameraService;
		private readonly FilePicker _filePicker;
		private readonly FileProviderService _fileProviderService;
		private readonly FilePreviewHandler _filePreviewHandler;
		private readonly IFileResizer _fileResizer;
		private readonly FileReader _fileReader;
		private readonly IAndroidGpsService _gpsService;
		private readonly ICameraScannerService _cameraScannerService;
		private readonly IExternalScanner _externalScanner;
		private readonly LoginConfigHandler _loginConfigHandler;
		private readonly Translations _defaultTranslations;
		private readonly IPushTokenService _pushTokenService;
		private readonly IPreferencesStore _preferencesStore;
		private readonly IPreferences _preferences;
		private readonly IPreferences _defaultPreferences;
		private readonly LockedPreferencesFromStore _lockedPreferenceKeys;
		private readonly IPreferenceKeyCollection _preferenceKeyCollection;
		private readonly IInMemoryCache<Bitmap> _bitmapCache;
		private readonly IIconResolver _iconResolver;
		private readonly IconSizer _iconSizer;
		private readonly SuitcaseStatusManager _suitcaseStatusManager;
		private readonly QueuedTransactionSender _queuedTransactionSender;
		private readonly IDeepLinkService _deepLinkService;
		private readonly IOidcLoginHandler _oidcLoginHandler;
		private readonly OidcRefreshHandler _oidcRefreshHandler;
		private readonly LinkHandlingService _linkService;
		private readonly ExternalAppHandlingService _externalAppHandlingService;
		private readonly ExternalStateService _externalStateSaver;
		private readonly IGridViewModeProvider _gridViewModeProvider;
		private readonly ISerializer _serializer;
		private readonly SingleReceiverAsync _executionAbortReceiver;
		private readonly ISessionStateService _sessionStateService;
		private readonly IThiefState _thiefState;
		private readonly ISoundService _soundService;
		private readonly System.Timers.Timer _offlineQueueTimer;
		private readonly IImageService _imageService;
		private readonly ThiefBroadcastSender _thiefBroadcastSender;
		private readonly CachingLogoSource<Bitmap> _cacheLogoSource;
		private readonly BluetoothService _bluetoothService;
		private readonly BleIntention _bleIntention;
		private readonly BleDeviceMemory _bleDeviceMemory;
		private readonly RequestCredentialService<FlowSession> _requestCredentialService;
		private readonly AuthenticationContainer _authenticationContainer;
		private readonly IRequestReloadState _reloadRequestState;
		private readonly SingleReceiver _pickDeviceReceiver;
		private readonly TriggerContainer<UserStepRestingStateId> _triggerContainer;
		private readonly OnlinenessStatusProvider _onlinenessProvider;
		private readonly PersistentUserIdMemory _userIdMemory;

		private readonly BrowserCallbackHandler _browserCallbackHandler;
		private readonly SingleSubscriber<OpenUrlInfo> _browserCallbackSubscriber;
		private readonly AuthenticationState _authenticationState;
		private readonly IAuthenticationHandler<SharedConnectorAuthenticationInfo> _authenticationHandler;
		private readonly IAuthenticationResolver _authenticationResolver;

		/// <summary>
		/// Each ReuseProxy maps a key to one presenter or bridge; the Inject methods read them with
		/// a factory as the fallback, so the factory only runs for a key that holds nothing yet,
		/// and the Clear calls below drop an entry so the next Inject builds a new one.
		/// </summary>
		private readonly ReuseProxy<string, IUnconnectedViewPresenter> _unconnectedViewPresenter;
		private readonly ReuseProxy<string, ILoginViewPresenter> _loginViewPresenter;
		private readonly ReuseProxy<CredentialsViewData, ICredentialsViewPresenter> _credentialViewPresenter;
		private readonly ReuseProxy<string, LoginViewBridge> _currentLoginViewBridge;
		private readonly ReuseProxy<Guid, HomeViewBridge> _currentHomeViewBridge;
		private readonly ReuseProxy<Guid, HomeNavControllerBridge> _currentHomeNavControllerBridge;
		private readonly ReuseProxy<ExecutionStartInfo, IExecutionViewPresenter> _executionViewPresenter;
		private readonly ReuseProxy<Guid, IHomeNavControllerPresenter> _homeNavViewPresenter;
		private readonly ReuseProxy<Guid, IHomeViewPresenter> _homeViewPresenter;
		private readonly ReuseProxy<Guid, IEnvironmentInfoPresenter<Bitmap>> _envViewPresenter;
		private readonly ReuseProxy<InboxMenuInfo, IInboxPresenter> _inboxViewPresenter;
		private readonly ReuseProxy<Guid, IOfflineViewPresenter> _offlineViewPresenter;

		/// <summary>
		/// One PinnedStepMemory per sitting key, added on the first execution presenter of that
		/// sitting and then shared by every later execution presenter built for the same sitting
		/// key.
		/// </summary>
		private readonly Dictionary<Guid, IPinnedStepMemory> _pinnedStepMemories;

		private readonly ReuseProxy<Guid, INotificationViewPresenter> _notificationViewPresenter;

		/// <summary>
		/// Filled by the errand list callback of each execution presenter and read by the
		/// SubTaskErrandListActivity overload; it is emptied whenever a HomeNavControllerActivity
		/// is injected and loses single entries through RemoveErrandPresenter.
		/// </summary>
		private readonly IDictionary<Guid, ISubTaskErrandListPresenter> _errandListPresenters;
		
		/// <summary>
		/// These proxies hold IMaybe values filled by Put in the execution callbacks; the
		/// fullscreen Inject methods read them with a factory that yields none, so an id that was
		/// never put gives none and the activity is ejected.
		/// </summary>
		private readonly ReuseProxy<ListSelectionInstanceId, IMaybe<IListSelectionListPresenter>> _listFullscreenPresenter;
		private readonly ReuseProxy<SignatureInstanceId, IMaybe<ISignatureFullscreenPresenter>> _signatureFullscreenPresenter;
		private readonly ReuseProxy<GridInstanceId, IMaybe<GridContainer>> _gridPresenter;
		private readonly ReuseProxy<GridRowId, IMaybe<IGridDetailPresenter>> _gridDetailPresenter;
		private readonly ReuseProxy<CameraInstanceId, IMaybe<IAnnotationPresenter>> _cameraAnnotationPresenter;
		private readonly ReuseProxy<Guid, IMaybe<IAnnotationPresenter>> _galleryFileAnnotationPresenter;

		/// <summary>
		/// Keyed by the service and characteristic pair, while CreateDevicePickerPresenter passes
		/// only the service id on to the presenter.
		/// </summary>
		private readonly ReuseProxy<(ServiceId, CharacteristicId), IBleDevicePickerPresenter> _bleDevicePickerPresenter;

		private readonly SignatureMemoryCache _memoryCache;
		private readonly ILoggingOutState _loggingOutState;
		private readonly IAppConfigurationService _appConfigurationService;
		private readonly IWalkLoggerService _walkLoggerService;
		/// <summary>
		/// Created here once; its UserType is read each time an execution presenter is built.
		/// </summary>
		private readonly UserLoggedInState _userLoggedInState = new();
		private readonly IScannerIntention _scannerIntention;

		public IApplicationStartPicker ApplicationStartPicker { get; }
		public bool IsInjectorInstantiated { get; }
		public TopActivityContainer TopActivityContainer { get; }

		/// <summary>
		/// Used as a delegate by every LogOutAuthChallengeHandler below, so the text is looked up
		/// when the error is shown, in the translations of the session current at that moment or
		/// the defaults.
		/// </summary>
		private string AuthChallengeError()
		{
			return new NetworkStrings(GetCurrentTranslations()).AuthChallengeError;
		}

		/// <summary>
		/// The string key is not read; the presenter uses the default translations because no
		/// session needs to exist on this screen.
		/// </summary>
		private IUnconnectedViewPresenter CreateUnconnectedViewPresenter(string d)
		{
			// Passed to FlowServerConnectionHistory.FromSaved together with the saver that stores
			// the history under the preference key "connectionhistory".
			const int previousServerAddressesCount = 5;

			return new UnconnectedViewPresenter(_appBridge,
				new RestFlowCloudBridge(_serializer, new AndroidClientHandler(), _exceptionCaughtLogger),
				_cameraScannerService,
				new UnconnectedViewStrings(_defaultTranslations),
				FlowServerConnectionHistory.FromSaved(new PreferencesHistorySaver(_preferencesStore, "connectionhistory",
					_exceptionCaughtLogger), previousServerAddressesCount),
				_externalScanner, _deepLinkService,
				new NullNfcReaderService(),
				_requestCredentialService,
				_dialogBroadcastSender, _userIdMemory,_appConfigurationService);
		}

		/// <summary>
		/// Yields the login of the current session, or none when nobody is logged in; it is passed
		/// as a delegate to UserIdHeaderProvider so the value is read on each request, not fixed
		/// when the factory is built.
		/// </summary>
		private IMaybe<string> GetCurrentUserId()
		{
			var reader = _applicationStateContainer.ReadRuntimeSession();
			return reader.Select(session => session.FlowSession.Login);
		}

		private string GetFilesRootPath(Context applicationContext)
		{
			return applicationContext.FilesDir.Path;
		}

		/// <summary>
		/// Gathers the device facts the client context needs and composes the remote channel from
		/// the onlineness provider, HTTP exception handling, the Android HTTP handler, the user id
		/// header, OIDC refresh, the preferences and the shared authentication container.
		/// </summary>
		private IFlowClientContextFactory GetClientContextFactory(IPreferences preferences, IPreferencesStore store, Context applicationContext, IOnlinenessStatusProvider onlinenessStatusProvider)
		{
			var filesRootPath = GetFilesRootPath(applicationContext);
			// Falls back to "en" when the default locale reports no language.
			var languageCode = Java.Util.Locale.Default.Language ?? "en";
			// The device id is the Android secure id with "NG" in front, so an id of "abc" becomes
			// "NGabc".
			var deviceId = "NG" + Settings.Secure.GetString(applicationContext.ContentResolver, Settings.Secure.AndroidId);
			var deviceIdentification = Build.Model;
			var debugMode = false;
			const DeviceKind deviceKind = DeviceKind.Android;

			// The storage argument is a factory: each path it is given gets its own
			// PersistentStorage over a FileStore at that path.
			return new FlowClientContextFactory(filesRootPath, languageCode, deviceId, deviceIdentification, deviceKind, debugMode,
				new RemoteChannelProvider(onlinenessStatusProvider, new HttpExceptionHandler().HandleException,
					new DefaultHttpClientResolver(new AndroidClientHandler()),
					new UserIdHeaderProvider(GetCurrentUserId),
					_oidcRefreshHandler,
					preferences,
					new HttpAuthenticationProvider(_authenticationContainer, _authenticationContainer)),
				onlinenessStatusProvider, preferences, store,
				path => new ElbeRix.Framework.DotNet.Storage.PersistentStorage(new ElbeRix.Framework.DotNet.Storage.FileStore(path)),
				new AndroidMonoSQLitePlatform(),
				EncryptExternalCredential.Enforce);
		}

		/// <summary>
		/// The constant key means all unconnected activities share one presenter until that entry
		/// is cleared.
		/// </summary>
		public void Inject(UnconnectedViewActivity unconnectedView)
		{
			var presenter = _unconnectedViewPresenter.Get("unconnected", CreateUnconnectedViewPresenter);

			unconnectedView.Inject(presenter, _permissionHandler);
		}

		/// <summary>
		/// Throws ProgrammerSanityException when the state container holds no server contact, so
		/// the login and credential screens may only be injected after a server was chosen.
		/// </summary>
		private FlowServerContact GetCurrentServerContactOrFail()
		{
			return _applicationStateContainer.ReadFlowServerContact().Otherwise(() => throw new ProgrammerSanityException("No server contact present."));
		}

		/// <summary>
		/// The clear callback lets the bridge drop both the login presenter and itself for its
		/// server address from the proxies.
		/// </summary>
		private LoginViewBridge CreateLoginViewBridge(FlowServerContact server)
		{
			return new LoginViewBridge(_applicationStateContainer,
				server,
				_loginConfigHandler,
				_pushTokenService,
				CreateExceptionCatcher(),
				_appBridge,
				ClearLoginPresenterAndBridge, _authenticationContainer);
		}

		/// <summary>
		/// Clearing both entries for the address makes the next login Inject build a fresh
		/// presenter and a fresh bridge instead of reusing the old pair.
		/// </summary>
		private void ClearLoginPresenterAndBridge(string address)
		{
			_loginViewPresenter.Clear(address);
			_currentLoginViewBridge.Clear(address);
		}

		/// <summary>
		/// Run by ResourceCleanUpLoginViewMutator; it empties both the in-memory logo cache and the
		/// stored logo, so a previous server's logo is not shown after a login.
		/// </summary>
		private void CleanUpAtLogin()
		{
			_cacheLogoSource.ClearCache();
			_logoStore.ClearLogo();
		}

		/// <summary>
		/// The credential presenter is cleared first, so a credentials screen opened after this
		/// login screen gets a presenter built on the current login bridge instead of an older one.
		/// </summary>
		public void Inject(LoginViewActivity activity)
		{
			var server = GetCurrentServerContactOrFail();
			_credentialViewPresenter.ForceClear();
			var loginViewPresenter = _loginViewPresenter.Get(server.FlowClient.ServerAddress, CreateLoginViewPresenter);

			activity.Inject(loginViewPresenter, _browserCallbackHandler, _browserCallbackSubscriber, _deepLinkService);
		}

		/// <summary>
		/// The login bridge is kept per server address, so the credentials screen that follows
		/// finds the same one.
		/// </summary>
		private ILoginViewPresenter CreateLoginViewPresenter(string address)
		{
			// The address is the proxy key while the server contact is read again from state;
			// because the bridge comes from the same address key, the CredentialsViewPresenter
			// later finds this bridge. Only error messages are handled for real here: thief,
			// logged-out and auth challenge consequences go to NullConsequenceHandler instances.
			var server = GetCurrentServerContactOrFail();
			var bridge = _currentLoginViewBridge.Get(address, _ => CreateLoginViewBridge(server));
			return new LoginViewPresenter(
				bridge,
				new DispatchingLoginViewMutator(new ResourceCleanUpLoginViewMutator(bridge, CleanUpAtLogin),
					new ErrorDispatcher(
						new NullConsequenceHandler<ThiefConsequence>(),
						new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
						new NullConsequenceHandler<LoggedOutConsequence>(),
						new NullConsequenceHandler<AuthChallengeConsequence>())),
				_userIdMemory,
				_deepLinkService,
				_oidcLoginHandler,
				new LoginStrings(GetCurrentTranslations()),
				_externalScanner,
				new Receiver<AuthChallengeConsequence>(),
				_requestCredentialService,
				_authenticationContainer.Clear,
				new MainLooperRunner(),
				_browserCallbackHandler,
				_loggingOutState,
				_appConfigurationService);
		}

		/// <summary>
		/// The Guid is ignored; the bridge gets method groups and lambdas over the session, so the
		/// queue copy, the suitcase list (copied with ToList on each call) and the language code
		/// are read when asked, not when the presenter is built. The bridge is passed twice, as the
		/// first two arguments.
		/// </summary>
		private IOfflineViewPresenter CreateOfflineViewPresenter(Guid _)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var bridge = new OfflineViewBridge(
				session.GetQueueCopy,
				() => session.Suitcases.ToList(),
				CreateExceptionCatcher(),
				() => session.LanguageCode,
				session.RemoveQueueItem,
				session.ResetQueueItem,
				session.RemoveOldQueueGroups,
				_exceptionCaughtLogger,
				_applicationStateContainer,
				_authenticationResolver);
			return new OfflineViewPresenter(
				bridge,
				bridge,
				_suitcaseStatusManager,
				_queuedTransactionSender,
				new DateTimeStrings(session.FlowSession.Translations),
				new MainLooperRunner(),
				new TransactionStrings(session.FlowSession.Translations));
		}

		/// <summary>
		/// Each caller gets its own ExceptionCatcher; none is shared between bridges.
		/// </summary>
		private IExceptionCatcher CreateExceptionCatcher()
		{
			return new ExceptionCatcher();
		}

		private IMaybe<RuntimeSession> GetCurrentRuntimeSession()
		{
			return _applicationStateContainer.ReadRuntimeSession();
		}

		/// <summary>
		/// Every logged-in screen goes through this method, so injecting one of them without a
		/// session throws ProgrammerSanityException instead of building presenters on missing
		/// state.
		/// </summary>
		private RuntimeSession GetCurrentRuntimeSessionOrFail()
		{
			return GetCurrentRuntimeSession()
				.Otherwise(() => throw new ProgrammerSanityException("No session found."));
		}

		private ValueTask WriteRuntimeSession(RuntimeSession session)
		{
			return _applicationStateContainer.PutSession(session);
		}

		/// <summary>
		/// The saver is bound to the same session object the bridge works on, so saves write that
		/// session back to the state container.
		/// </summary>
		private HomeViewBridge CreateHomeViewBridge(RuntimeSession session)
		{
			return new HomeViewBridge(session, CreateExceptionCatcher(), _logoStore, new ExecutionRuntimeSessionSaver(_applicationStateContainer, session), _pushTokenService, _authenticationResolver);
		}

		private HomeNavControllerBridge CreateHomeNavControllerBridge(RuntimeSession session)
		{
			return new HomeNavControllerBridge(session, new ExecutionRuntimeSessionSaver(_applicationStateContainer, session),
				CreateExceptionCatcher(), _walkLoggerService);
		}

		/// <summary>
		/// Presenter and bridge share the sitting key; the bridge read here is the same entry the
		/// presenter factory uses, and it serves as the querist for the menu ids. The fragment must
		/// be hosted in a LoggedInActivity, as the cast otherwise throws InvalidCastException. The
		/// display mode is kept in preferences under a resource key and starts as Auto.
		/// </summary>
		public void Inject(IHomeViewFragment fragment)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var homeViewPresenter = _homeViewPresenter.Get(session.SittingKey, CreateHomeViewPresenter);
			var homeViewBridge = _currentHomeViewBridge.Get(session.SittingKey, _ => CreateHomeViewBridge(session));
			var menuDisclosureStateContainer = CreateMenuDisclosureStateContainer(homeViewBridge, fragment.FragmentResources);
			var homeViewDisplayMode = new HomeViewDisplayModeContainer(_preferencesStore, fragment.FragmentResources.GetString(Resource.String.pref_key_home_display_mode), HomeViewDisplayMode.Auto);

			fragment.Inject(homeViewPresenter,
				_iconResolver,
				_cacheLogoSource,
				menuDisclosureStateContainer,
				((LoggedInActivity)fragment.LoggedInActivity).ProgressOverlay,
				homeViewDisplayMode,
				new HomeViewStrings(session.FlowSession.Translations),
				new ColorMixer());
		}

		/// <summary>
		/// Errors go through all four real consequence handlers, two of which call OnLogOut.
		/// Commands run through a mutex decorator, and the offline sync timer is built with a 10
		/// second OfflineTimer and the offline attention invoker on the main looper.
		/// </summary>
		private IHomeViewPresenter CreateHomeViewPresenter(Guid __)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var homeViewBridge = _currentHomeViewBridge.Get(session.SittingKey, _ => CreateHomeViewBridge(session));
			var commandDecorator = new CompositeCommandDecorator(new CommandMutexDecorator());

			var offlineAttentionInvoker = new OfflineAttentionInvoker(homeViewBridge);

			return new HomeViewPresenter(homeViewBridge, new DispatchingHomeViewMutator(homeViewBridge,
					new ErrorDispatcher(
						new ThiefConsequenceHandler(_thiefBroadcastSender),
						new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
						new LoggedOutConsequenceHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut),
						new LogOutAuthChallengeHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut, AuthChallengeError))),
				commandDecorator, _preferences, CreatePreferencesUpdater(session.FlowSession.FlowClient.ServerAddress), _logOutInvoker,
				new OfflineSyncTimer(new MainLooperRunner(), new OfflineTimer(TimeSpan.FromSeconds(10)), offlineAttentionInvoker), _deepLinkService, new HomeViewStrings(session.FlowSession.Translations),
				_onlinenessProvider, _loggingOutState);
		}

		/// <summary>
		/// Updater construction is shared with the other client compositions in CommonComposition;
		/// only the server address and platform services come from here.
		/// </summary>
		private IPreferencesUpdater CreatePreferencesUpdater(string serverAddress)
		{
			return ElbeRix.Flow.Client.Presenter.Composition.CommonComposition
				.CreatePreferencesUpdater(_preferenceKeyCollection, _preferencesStore, _externalScanner, _lockedPreferenceKeys,
					serverAddress, new HttpAuthenticationProvider(_authenticationContainer, _authenticationContainer), _exceptionCaughtLogger);
		}

		/// <summary>
		/// The three containers are layered: welcoming state over persisted state over an in-memory
		/// container, with the menu ids read lazily through the lambda each time they are needed.
		/// </summary>
		private IMenuDisclosureState CreateMenuDisclosureStateContainer(IHomeViewQuerist querist, Resources resources)
		{
			return new WelcomingMenuDisclosureStateContainer(() => querist.MenuIds,
					new PersistentMenuDisclosureStateContainer(_preferencesStore,
						resources.GetString(Resource.String.menu_disclosure_key),
						new MenuDisclosureStateContainer(), _exceptionCaughtLogger));
		}

		/// <summary>
		/// Locked keys are taken for the session's server address and copied into a list; Bluetooth
		/// scanning is given a null manager on this platform.
		/// </summary>
		public void Inject(PreferencesFragment fragment)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			fragment.Inject(new PreferencesStrings(session.FlowSession.Translations), new LanguageCollection(session.FlowSession.FlowServerContact), ChangeLanguageCode,
				_lockedPreferenceKeys.GetLockedKeys(session.FlowSession.FlowClient.ServerAddress).ToList(),
				new NullBluetoothScannerManager(), new MainLooperRunner());
		}

		/// <summary>
		/// Does nothing when there is no session; otherwise the session changes the code and gets a
		/// callback that writes it back through PutSession.
		/// </summary>
		void ChangeLanguageCode(string code)
		{
			GetCurrentRuntimeSession().IfSome(session => session.ChangeUserLanguageCode(code, () => _applicationStateContainer.PutSession(session)));
		}

		/// <summary>
		/// The key pairs the sitting key with the inbox id, so each inbox in each sitting has its
		/// own presenter while they all share one home bridge.
		/// </summary>
		public void Inject(Guid inboxId, InboxViewFragment fragment)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var inboxViewPresenter = _inboxViewPresenter.Get(new InboxMenuInfo(session.SittingKey, inboxId),
				CreateInboxViewPresenter);
			var inboxStrings = new InboxStrings(session.FlowSession.Translations);
			fragment.Inject(inboxViewPresenter, _iconResolver, inboxStrings, new ColorMixer(), _onlinenessProvider);
		}

		/// <summary>
		/// Uses the same home bridge entry as the home presenter for this sitting; the inbox itself
		/// is resolved through FindInbox when the presenter is created, not when it is shown.
		/// </summary>
		private IInboxPresenter CreateInboxViewPresenter(InboxMenuInfo inboxMenuInfo)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var homeViewBridge = _currentHomeViewBridge.Get(session.SittingKey, _ => CreateHomeViewBridge(session));

			return new InboxPresenter(homeViewBridge,
					new DispatchingHomeViewMutator(homeViewBridge,
						new ErrorDispatcher(
							new ThiefConsequenceHandler(_thiefBroadcastSender),
							new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
							new LoggedOutConsequenceHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut),
							new LogOutAuthChallengeHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut, AuthChallengeError))),
					new DateTimeStrings(session.FlowSession.Translations), new InboxStrings(session.FlowSession.Translations),
					new PreferencesInboxStateMemory(_preferencesStore, _exceptionCaughtLogger),
					homeViewBridge.FindInbox(inboxMenuInfo.InboxId), _preferences, _dialogBroadcastSender);
		}

		/// <summary>
		/// One offline presenter per sitting key.
		/// </summary>
		public void Inject(OfflineFragment fragment)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var offlineViewPresenter = _offlineViewPresenter.Get(session.SittingKey, CreateOfflineViewPresenter);
			fragment.Inject(offlineViewPresenter, _iconResolver, new OfflineViewStrings(session.FlowSession.Translations),
				new DateTimeStrings(session.FlowSession.Translations));
		}

		/// <summary>
		/// The key combines address, user id, token and login type, so a change in any of them
		/// builds a new presenter; when none can be built the activity is ejected.
		/// </summary>
		public void Inject(FlowServerAddress flowServerAddress, string userId, LoginType type, string token, CredentialViewActivity activity)
		{
			_credentialViewPresenter.TryGet(new CredentialsViewData(flowServerAddress, userId, token, type), CreateCredentialViewPresenter)
				.Switch(activity.Inject, activity.Eject);
		}

		/// <summary>
		/// Looks up the login bridge without a factory: if no login screen created one for the
		/// current server address, the result is none and the credentials activity ejects itself.
		/// </summary>
		private IMaybe<ICredentialsViewPresenter> CreateCredentialViewPresenter(CredentialsViewData cvd)
		{
			var server = GetCurrentServerContactOrFail();

			return _currentLoginViewBridge.Get(server.FlowClient.ServerAddress)
				.Select(bridge => new CredentialsViewPresenter(cvd.UserId, cvd.Type,
					cvd.Token,
					bridge,
					new DispatchingLoginViewMutator(
						new ResourceCleanUpLoginViewMutator(bridge, CleanUpAtLogin),
						new ErrorDispatcher(
							new NullConsequenceHandler<ThiefConsequence>(),
							new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
							new NullConsequenceHandler<LoggedOutConsequence>(),
							new NullConsequenceHandler<AuthChallengeConsequence>())), _externalScanner));
		}

		/// <summary>
		/// Needs a session for its translations; the invokers and thief state are shared fields.
		/// </summary>
		public void Inject(ThiefDialogActivity activity)
		{
			var thiefStrings = new ThiefStrings(GetCurrentRuntimeSessionOrFail().FlowSession.Translations);

			activity.Inject(_logOutInvoker, _takeBackSessionInvoker, thiefStrings, _thiefState, _browserCallbackHandler, _browserCallbackSubscriber);
		}

		/// <summary>
		/// The cast requires the fragment to live in a LoggedInActivity for the progress overlay.
		/// </summary>
		public void Inject(EnvironmentInfoFragment fragment)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var environmentViewPresenter = _envViewPresenter.Get(session.SittingKey, CreateEnvViewPresenter);

			fragment.Inject(environmentViewPresenter, ((LoggedInActivity)fragment.Activity).ProgressOverlay);
		}

		/// <summary>
		/// The QR code size is four times the standard icon size, so a standard size of 48 gives
		/// 192.
		/// </summary>
		private IEnvironmentInfoPresenter<Bitmap> CreateEnvViewPresenter(Guid _)
		{
			return new EnvironmentInfoPresenter<Bitmap>(
				new EnvironmentInfoBridge(GetCurrentServerContactOrFail()),
				new ZXingQrCodeGenerator(_iconSizer.StandardIconSize*4));
		}

		/// <summary>
		/// Clearing the errand list presenters here means ids published by earlier executions no
		/// longer resolve, and an errand list activity opened for them ejects.
		/// </summary>
		public void Inject(HomeNavControllerActivity activity)
		{
			_errandListPresenters.Clear();

			var session = GetCurrentRuntimeSessionOrFail();
			var errandViewPresenter = _homeNavViewPresenter.Get(session.SittingKey, CreateHomeNavViewPresenter);

			activity.Inject(errandViewPresenter, new ColorMixer(), 
				new HomeNavControllerStrings(session.FlowSession.Translations), _permissionHandler);
		}

		/// <summary>
		/// Same four-handler error dispatch as the home presenter, with the external state saver
		/// added for this controller.
		/// </summary>
		private IHomeNavControllerPresenter CreateHomeNavViewPresenter(Guid __)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			var homeViewDispatcher = _currentHomeNavControllerBridge.Get(session.SittingKey, _ => CreateHomeNavControllerBridge(session));
			return new HomeNavControllerPresenter(homeViewDispatcher,
				new DispatchingHomeNavMutator(homeViewDispatcher,
					new ErrorDispatcher(
						new ThiefConsequenceHandler(_thiefBroadcastSender),
						new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
						new LoggedOutConsequenceHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut),
						new LogOutAuthChallengeHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut, AuthChallengeError))),
				_logOutInvoker, _externalScanner, _deepLinkService,
				new HomeNavControllerStrings(session.FlowSession.Translations), _externalStateSaver);
		}

		/// <summary>
		/// The download operation factory is built for the session current at injection time.
		/// </summary>
		public void Inject(SuitcaseDownloadService service)
		{
			var session = GetCurrentRuntimeSessionOrFail();
			service.Inject(
				new SuitcaseDownloadOperationFactory(session, _authenticationResolver, _applicationStateContainer), _suitcaseStatusManager,
				_thiefBroadcastSender);
		}

		public void Inject(DeepLinkReceiverActivity view)
		{
			var viewHandler = new DeepLinkViewHandler(view, _deepLinkService);
			view.Inject(viewHandler, _authenticationState);
		}

		/// <summary>
		/// Most string tables are built once from the given translations, while the GPS and
		/// external app strings get GetCurrentTranslations as a delegate and so follow a language
		/// change. The eight actions are the navigation callbacks the control presenters call to
		/// open fullscreen or nested screens.
		/// </summary>
		private IControlPresenterFactory CreateControlPresenterFactory(IErrorDispatcher errorDispatcher, Translations translations, Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> gridsShowAllAction, Action<GridInstanceId, GridRowId, IGridDetailPresenter> gridOpenRowAction, Action<ListSelectionInstanceId, IListSelectionListPresenter> listShowAction, Action<SignatureInstanceId, ISignatureFullscreenPresenter> signatureShowAction, Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> cameraAnnotationShowAction, Action<Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType> galleryAnnotationShowAction, Action<Guid> openSubworkflowAction, Action<Guid, ISubTaskErrandListPresenter> showErrandListAction)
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
					new ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.DateTimeStrings(translations),
					new ExternalAppServiceStrings(GetCurrentTranslations)),
				_cameraScannerService,
				_cameraService,
				_fileProviderService,
				_filePicker,
				_filePreviewHandler,
				_fileResizer,
				_fileReader,
				_gpsService,
				_linkService,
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
				_dialogBroadcastSender,
				new FilePreviewStrings(() => translations),
				new MainLooperRunner());
		}

		/// <summary>
		/// The same flag set goes to the control presenter factory and to the execution presenter,
		/// so both agree on which control kinds are enabled.
		/// </summary>
		private const ControlPresenterModes ControlMode =
			ControlPresenterModes.Scanner |
			ControlPresenterModes.Camera |
			ControlPresenterModes.File |
			ControlPresenterModes.Signature |
			ControlPresenterModes.FileGallery |
			ControlPresenterModes.SubTask;

		/// <summary>
		/// Returns a new service on each call; the execution presenter receives two separate
		/// instances.
		/// </summary>
		private IFeedbackService CreateErrorFeedbackService()
		{
			return new SoundAndVibrationErrorFeedbackService(_soundService, _preferences);
		}

		/// <summary>
		/// Each Receiver is later subscribed by the execution presenter. Each action below stores
		/// the sub-presenter in its proxy before publishing the id, so the activity opened for that
		/// id can already find the presenter; reversing the two steps would let the lookup return
		/// none and eject the activity.
		/// </summary>
		private async Task<IExecutionViewPresenter> CreateExecutionViewPresenter(ExecutionStartInfo executionStartInfo)
		{
			var gridShowAllReceiver = new Receiver<GridInstanceId>();
			var gridOpenRowReceiver = new Receiver<GridInstanceId, GridRowId>();
			var listSelectionOpenReceiver = new Receiver<ListSelectionInstanceId>();
			var openSignatureReceiver = new Receiver<SignatureInstanceId>();
			var cameraAnnotationReceiver = new Receiver<CameraInstanceId>();
			var galleryAnnotationReceiver = new Receiver<Guid, FileExtensionType>();
			var openErrandListReceiver = new Receiver<Guid>();
			var executionId = new Receiver<Guid>();

			var session = GetCurrentRuntimeSessionOrFail();
			// Subworkflow ids are only published; no presenter is stored for them.
			Action<Guid> openSubworkflowAction = id =>
			{
				executionId.Publish(id);
			};

			// Wraps the table presenter and querist together so the fullscreen grid activity can
			// build its own presenter from them.
			Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> gridsShowAllAction = (gridInstanceId, gridPresenter, gridQuerist) =>
			{
				_gridPresenter.Put(gridInstanceId, new GridContainer(gridPresenter, gridQuerist).ToSome());
				gridShowAllReceiver.Publish(gridInstanceId);
			};

			// The detail presenter is stored by row id alone while both ids are published.
			Action<GridInstanceId, GridRowId, IGridDetailPresenter> gridOpenRowAction = (gridInstanceId, gridRowId, detailPresenter) =>
			{
				_gridDetailPresenter.Put(gridRowId, detailPresenter.ToSome());
				gridOpenRowReceiver.Publish(gridInstanceId, gridRowId);
			};

			Action<ListSelectionInstanceId, IListSelectionListPresenter> listShowAction = (listInstanceId, listPresenter) =>
			{
				_listFullscreenPresenter.Put(listInstanceId, listPresenter.ToSome());
				listSelectionOpenReceiver.Publish(listInstanceId);
			};

			Action<SignatureInstanceId, ISignatureFullscreenPresenter> signatureShowAction = (signatureInstanceId, signaturePresenter) =>
			{
				_signatureFullscreenPresenter.Put(signatureInstanceId, signaturePresenter.ToSome());
				openSignatureReceiver.Publish(signatureInstanceId);
			};

			// A fresh annotation bridge and presenter are stored per camera instance, with the
			// publisher the camera passed in.
			Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> cameraAnnotationShowAction = (cameraInstanceId, querist, mutator, publisher) =>
			{
				var bridge = new AnnotationCameraBridge(querist, mutator);
				_cameraAnnotationPresenter.Put(cameraInstanceId, new AnnotationPresenter(bridge, bridge, publisher).ToSome());
				cameraAnnotationReceiver.Publish(cameraInstanceId);
			};

			// Gallery annotations get a new Receiver as publisher, and the file extension type
			// travels with the published id.
			Action<Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType> galleryAnnotationShowAction = (fileId, querist, mutator, type) =>
			{
				var bridge = new AnnotationFileGalleryFileBridge(querist, mutator);
				_galleryFileAnnotationPresenter.Put(fileId, new AnnotationPresenter(bridge, bridge, new Receiver()).ToSome());
				galleryAnnotationReceiver.Publish(fileId, type);
			};

			// Replaces an existing entry for the same id; a plain Add on a present key would throw
			// ArgumentException.
			Action<Guid, ISubTaskErrandListPresenter> showErrandListAction = (errandListId, errandListPresenter) =>
			{
				if (_errandListPresenters.ContainsKey(errandListId))
				{
					_errandListPresenters[errandListId] = errandListPresenter;
				}
				else
				{
					_errandListPresenters.Add(errandListId, errandListPresenter);
				}
				
				openErrandListReceiver.Publish(errandListId);
			};

			var executionSaver = new ExecutionRuntimeSessionSaver(_applicationStateContainer, session);

			// GetOrAdd only creates a PinnedStepMemory when the sitting key has none yet.
			var pinnedStepMemory = _pinnedStepMemories.GetOrAdd(session.SittingKey, () => new PinnedStepMemory());

			var translations = session.FlowSession.Translations;
			// One dispatcher is shared by the control presenter factory and the execution mutator.
			var errors = new ErrorDispatcher(
				new ThiefConsequenceHandler(_thiefBroadcastSender),
				new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
				new LoggedOutConsequenceHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut),
				new LogOutAuthChallengeHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut, AuthChallengeError));
			var controls = CreateControlPresenterFactory(errors, translations, gridsShowAllAction, gridOpenRowAction,
				listShowAction, signatureShowAction, cameraAnnotationShowAction, galleryAnnotationShowAction, openSubworkflowAction, showErrandListAction);
			// The active job is awaited for the execution id before the bridge is built; the
			// callback argument is a no-op and the colour is fixed to white.
			var bridge = new ExecutionBridge(
				session,
				executionSaver,
				await session.GetActiveJob(executionStartInfo.ExecutionId),
				controls,
				_gridViewModeProvider,
				CreateExceptionCatcher(),
				_ => { },
				ColorCode.White,
				executionStartInfo,
				_bleIntention,
				CreateErrorFeedbackService(),
				_triggerContainer,
				new AutoFocusControlHandler(_preferences),
				(IScannerSubscriber)_scannerIntention,
				_walkLoggerService);

			// The scanner intention is cast here to IScannerListener and above to
			// IScannerSubscriber, so it must implement both or InvalidCastException is thrown.
			// Authentication is given an empty list of client definitions.
			return new ExecutionViewPresenter(
				bridge,
				new DispatchingExecutionMutator(bridge, errors),
				new MainLooperRunner(),
				new ExecutionStrings(translations),
				new UserStepStrings(translations),
				new JoinStepStrings(translations),
				gridShowAllReceiver,
				gridOpenRowReceiver,
				listSelectionOpenReceiver,
				openSignatureReceiver,
				cameraAnnotationReceiver,
				galleryAnnotationReceiver,
				executionId,
				openErrandListReceiver,
				executionSaver,
				pinnedStepMemory,
				_executionAbortReceiver,
				CreateErrorFeedbackService(),
				CreateErrorFeedbackService(),
				_externalAppHandlingService,
				_deepLinkService,
				_preferences,
				_bluetoothService,
				new Receiver(),
				_reloadRequestState,
				new AuthenticationService(_onlinenessProvider, _exceptionCaughtLogger, _applicationStateContainer,
					_applicationStateContainer, new List<ClientAuthenticationDefinition>(), _authenticationHandler, _browserCallbackHandler),
				_dialogBroadcastSender,
				ControlMode,
				_userLoggedInState.UserType,
				RunMode.Regular,
				(IScannerListener)_scannerIntention,
				_cameraScannerService);
		}

		/// <summary>
		/// The method returns to its caller at the first await; the activity receives the presenter
		/// only after GetAsync completes, building it for a new ExecutionStartInfo key.
		/// </summary>
		public async void Inject(ExecutionStartInfo executionStartInfo, ExecutionActivity executionActivity)
		{
			var executionViewPresenter = await _executionViewPresenter.GetAsync(executionStartInfo, CreateExecutionViewPresenter);

			var session = GetCurrentRuntimeSessionOrFail();

			executionActivity.Inject(executionViewPresenter,
				new ControlBinderFactory(_iconResolver),
				new ColorMixer(), _permissionHandler, _filePicker, _gpsService, _externalAppHandlingService,
				_externalScanner, CreateWedgeScannerListener(), _iconResolver,
				_preferences.FullscreenMode);
		}

		/// <summary>
		/// A new GridFullscreenViewPresenter wraps the stored container on each injection, while
		/// the container itself stays in the proxy.
		/// </summary>
		public void Inject(GridInstanceId gridInstanceId, GridFullscreenViewActivity activity)
		{
			_gridPresenter.Get(gridInstanceId, _ => Actually.No<GridContainer>())
				.Switch(p =>
				{
					activity.Inject(new GridFullscreenViewPresenter(p), _externalScanner);
				}, activity.Eject);
		}

		/// <summary>
		/// Unknown list ids yield none, and the activity ejects.
		/// </summary>
		public void Inject(ListSelectionInstanceId listInstance, ListSelectionFullscreenActivity activity)
		{
			_listFullscreenPresenter.Get(listInstance, _ => Actually.No<IListSelectionListPresenter>())
				.Switch(p =>
				{
					activity.Inject(p, _externalScanner, _permissionHandler);
				}, activity.Eject);
		}

		/// <summary>
		/// Same lookup rule as the list: the presenter must have been put by the signature
		/// callback.
		/// </summary>
		public void Inject(SignatureInstanceId signatureInstance, SignatureFullscreenActivity activity)
		{
			_signatureFullscreenPresenter.Get(signatureInstance, _ => Actually.No<ISignatureFullscreenPresenter>())
				.Switch(activity.Inject, activity.Eject);
		}

		/// <summary>
		/// The activity must be a LoggedInActivity for the overlay; the finish callback uses a null
		/// check, so it does nothing once the fragment is detached.
		/// </summary>
		public void Inject(GridRowId rowId, GridDetailFragment fragment)
		{
			_gridDetailPresenter.Get(rowId, _ => Actually.No<IGridDetailPresenter>())
				.Switch(p =>
				{
					var session = GetCurrentRuntimeSessionOrFail();
					var progressOverlay = ((LoggedInActivity)fragment.Activity).ProgressOverlay;
					var errorDispatcher = new ErrorDispatcher(
						new ThiefConsequenceHandler(_thiefBroadcastSender),
						new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
						new LoggedOutConsequenceHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut),
						new LogOutAuthChallengeHandler(_dialogBroadcastSender, _logOutInvoker.OnLogOut, AuthChallengeError));

					// Grid detail controls are built with no-op navigation callbacks, so grids,
					// lists, signatures, annotations, subworkflows and errand lists nested in a detail row
					// cannot open another fullscreen screen from here.
					fragment.Inject(CreateControlPresenterFactory(errorDispatcher, session.FlowSession.Translations, 
						(d, e, f) => { }, 
						(d, e, f) => { },
						(d, e) => { }, 
						(d, e) => { }, 
						(d, e, f, g) => { },
						(d, e, f, g) => { },
						(d) => { }, 
						(d, e) => { }), 
						p, 
						() => fragment.Activity?.Finish(), 
						progressOverlay,
						_iconResolver, new UserStepStrings(session.FlowSession.Translations), new GridStrings(session.FlowSession.Translations), _externalScanner, CreateErrorFeedbackService(), _permissionHandler);
				
				}, fragment.Eject);
		}

		/// <summary>
		/// Without a presenter for the id, for example after the dictionary was cleared by the home
		/// nav injection, the activity ejects.
		/// </summary>
		public void Inject(Guid errandListId, SubTaskErrandListActivity activity)
		{
			if (_errandListPresenters.TryGetValue(errandListId, out var errandListPresenter))
			{
				activity.Inject(errandListPresenter);
			}
			else
			{
				activity.Eject();
			}
		}

		/// <summary>
		/// Translations are read once, when the presenter is built; errors only produce messages.
		/// </summary>
		private INotificationViewPresenter CreateNotificationViewPresenter()
		{
			var strings = GetCurrentTranslations();

			var applicationStateBridge = new NotificationBridge(_applicationStateContainer, CreateExceptionCatcher());

			return new NotificationViewPresenter(applicationStateBridge,
				new DispatchingNotificationViewMutator(applicationStateBridge,
					new ErrorDispatcher(new NullConsequenceHandler<ThiefConsequence>(),
						new ErrorMessageConsequenceHandler(_dialogBroadcastSender),
						new NullConsequenceHandler<LoggedOutConsequence>(),
						new NullConsequenceHandler<AuthChallengeConsequence>())),
				new NotificationStrings(strings), _executionAbortReceiver,
				new MainLooperRunner());
		}

		/// <summary>
		/// With a session the key is its sitting key; without one, a new Guid is drawn on each
		/// call, so every injection then builds a new presenter.
		/// </summary>
		public void Inject(NotificationViewActivity activity)
		{
			var currentSession = GetCurrentRuntimeSession();
			var presenter =
				_notificationViewPresenter.Get(currentSession.Select(x => x.FlowSession.SittingKey).Otherwise(() => Guid.NewGuid()), 
					_ => CreateNotificationViewPresenter());
			activity.Inject(presenter);
		}

		public void Inject(IPushNotificationService service)
		{
			service.Inject(_pushTokenService);
		}

		public void Inject(BasicAuthenticationDialogFragment basicAuthenticationDialog)
		{
			basicAuthenticationDialog.Inject(_requestCredentialService);
		}

		public void Inject(SignaturePad signaturePad)
		{
			signaturePad.Inject(_memoryCache);
		}

		public void Inject(BrowserAuthenticationActivity browserAuthenticationActivity)
		{
			browserAuthenticationActivity.Inject(_authenticationState, new ExternalAuthenticationStrings(GetCurrentTranslations));
		}

		public void Inject(WebViewAuthenticationActivity browserAuthenticationActivity)
		{
			browserAuthenticationActivity.Inject(_authenticationState, new ExternalAuthenticationStrings(GetCurrentTranslations), _deepLinkService);
		}

		public void Inject(LoggedInActivity loggedInActivity)
		{
			loggedInActivity.Inject(_browserCallbackHandler, _browserCallbackSubscriber, _deepLinkService, _loggingOutState);
		}

		/// <summary>
		/// The guard keeps this a no-op for ids that are not present.
		/// </summary>
		public void RemoveErrandPresenter(Guid errandListId)
		{
			if (_errandListPresenters.ContainsKey(errandListId))
			{
				_errandListPresenters.Remove(errandListId);
			}
		}

		/// <summary>
		/// Uses the session's translations while a session exists and the default translations
		/// otherwise.
		/// </summary>
		private Translations GetCurrentTranslations()
		{
			var sessionTranslations = GetCurrentRuntimeSession().Select(s => s.FlowSession.Translations);
			return sessionTranslations.Otherwise(_defaultTranslations);
		}

		/// <summary>
		/// Only the service id reaches the presenter; the characteristic id only tells proxy keys
		/// apart.
		/// </summary>
		private IBleDevicePickerPresenter CreateDevicePickerPresenter((ServiceId, CharacteristicId) tuple)
		{
			return new BleDevicePickerPresenter(_bluetoothService, _dialogBroadcastSender, _bleIntention.DevicePicked,
				tuple.Item1, new MainLooperRunner(), new BluetoothStrings(GetCurrentTranslations));
		}

		/// <summary>
		/// Combines a listener framed by ';' with one ending on a carriage return that gets the
		/// clock and the value 0.5.
		/// </summary>
		private IWedgeScannerListener CreateWedgeScannerListener()
		{
			return new CompositeWedgeScannerListener(
				new PrefixSuffixWedgeScannerListener(';'),
				new SuffixScannerListener(()=>DateTime.Now, 0.5, '\r'));
		}

		/// <summary>
		/// The name is the full name, or the login when the full name is null or empty, so a
		/// session with full name "" reports its login; with no session the result is none.
		/// </summary>
		public IMaybe<CrashReportSessionData> GetSessionData()
		{
			return GetCurrentRuntimeSession().Match(s => new CrashReportSessionData(string.IsNullOrEmpty(s.FlowSession.UserFullName) ?
																s.FlowSession.Login :
																s.FlowSession.UserFullName, s.FlowSession.FlowServerContact.FlowClient.ServerAddress).ToSome(), Actually.No<CrashReportSessionData>);
		}
	}
}
