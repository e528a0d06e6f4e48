/*
 * Sets up the services of a Windows Forms-hosted Blazor client and defines the deferred start-up
 * that builds its real view injector. ConfigureServices registers HTTP clients, UI libraries,
 * shared state objects, JS-interop services and view models. Many presenters, strings and
 * providers are registered as factories that call whatever IViewInjector the container returns.
 * That IViewInjector is a SpecialViewInjectorManager given PrepareAsync. PrepareAsync opens local
 * file storage and a device id, builds a ViewInjector from resolved services, initializes the
 * JS-backed services, and passes the built instance to the manager's Set before checking for
 * updates.
 */
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Display;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.SharedWebComponents;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Locale;
using ElbeRix.Flow.Client.SharedWebComponents.Persistence;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Web.Svgs;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Util;
using Syncfusion.Blazor;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Web.Forms
{
    public class Startup
    {
        /// <summary>
        /// Optional link read once when the user and run-mode state singletons are first created;
        /// when it holds no value, those states fall back to defaults.
        /// </summary>
        private readonly IMaybe<ExecutionWebLink> _webLink;

        public Startup(IMaybe<ExecutionWebLink> weblink)
        {
            _webLink = weblink;
        }

        /// <summary>
        /// The container is only filled here and nothing is built; mainForm reaches
        /// AuthenticationManager and isDev reaches UpdateService.
        /// </summary>
        public void ConfigureServices(IServiceCollection services, System.Windows.Forms.Form mainForm, bool isDev)
        {
            // Default client registration; it also makes IHttpClientFactory available, which
            // PrepareAsync resolves and hands to ViewInjector.Create.
            services.AddHttpClient();
            // Named client with an infinite timeout, so long requests on this channel are never
            // cancelled by HttpClient itself. TryAddWithoutValidation skips header parsing, so the
            // spaced "name / version" user agent cannot make the add fail.
            services.AddHttpClient("RemoteChannelClient", client =>
            {
                client.Timeout = System.Threading.Timeout.InfiniteTimeSpan; // No timeout
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "NC-Windows-Client / " + AssemblyUtil.GetAssemblyVersion(typeof(Startup)).VersionInfo);
            })
            .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            });
            services.AddMudServices();
            services.AddMemoryCache();
            services.AddSyncfusionBlazor();
            // One WalkLogger instance is registered under both interfaces, so whatever is written
            // through IWalkLogger is visible through IWalkLoggerReader.
            var machineReader = new WalkLogger();
            services.AddSingleton<IWalkLogger>(machineReader);
            services.AddSingleton<IWalkLoggerReader>(machineReader);
            // With a link present the user type is copied from it; with no link it is Anonymous.
            services.AddSingleton(_ => new UserLoggedInState
            {
                UserType = _webLink.Select(x => x.UserType).Otherwise(()=> UserType.Anonymous)
            });
            // An execute-only link maps to RunMode.Anonymous, any other link to Normal, and no
            // link to Normal as well.
            services.AddSingleton(_ => new ExecuteOnlyState
            {
                RunMode = _webLink.Select(x => x.IsExecuteOnly ? RunMode.Anonymous : RunMode.Normal).Otherwise(() => RunMode.Normal)
            });
            services.AddSingleton<IOnlinenessStatusProvider, OnlineStatusProvider>();
            // Transient: every resolution asks the current IViewInjector for a fresh factory.
            services.AddTransient<ISuitcaseDownloadOperationFactory>(provider =>
            {
                return provider.GetService<IViewInjector>().CreateSuitcaseDownloadOperationFactory();
            });
            
            services.AddSingleton<ISuitcaseStatusManager>(_ => new SuitcaseStatusManager(new UIThreadRunner()));
            services.AddSingleton(_ => new CultureThreadHandler());
            services.AddSingleton<ISQLitePlatform, FormsSqlLitePlatform>();
            services.AddSingleton<InvokeAsyncDispatcher>();
            services.AddScoped<CameraScriptHelper>();
            // Each JS-backed singleton calls GetJsRuntime only when it is first resolved, not at
            // registration time.
            services.AddSingleton(provider => new WindowSizeManagerService(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddSingleton<IUserStepState, UserStepState>();
            services.AddSingleton<IHomeViewCardFocusState, HomeViewCardFocusState>();
            services.AddSingleton<IHomeViewDrawerMenuFocusState, HomeViewDrawerMenuFocusState>();
            services.AddSingleton<IDialogStrings, DialogStrings>();
            services.AddSingleton<IDatePickerStrings, DatePickerStrings>();
            services.AddSingleton(provider => new KeyEventService(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddSingleton<ISubTaskItemState, SubTaskItemState>();
            services.AddSingleton<IGpsService>(provider => new LocationService(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddSingleton(provider => new FocusManager(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddSingleton(provider => new ShowBlobImageService(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddSingleton(provider => new TextAreaResizerService(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddScoped<INavigationManager, CustomNavigationManager>();
            services.AddScoped<ILinkHandlingService, LinkService>();

            services.AddScoped<IColorHelper, ColorHelper>();
            services.AddScoped<IIconSvgHelper, IconSvgHelper>();
            services.AddScoped<ILoginLogoHelper, LoginLogoHelper>();
            
            // Scoped: one dialog viewer per scope, combining the MudBlazor dialog service with the
            // shared dispatcher.
            services.AddScoped<IDialogViewer>(provider =>
            {
                return new FormDialogViewerWrapper(provider.GetService<InvokeAsyncDispatcher>(),new DialogViewer(provider.GetService<MudBlazor.IDialogService>()));
            });
            services.AddScoped<ITextMeasurerProvider>(provider => new FormsTextMeasurerProvider(provider.GetService<JSRuntimeResolver>().GetJsRuntime()));
            services.AddScoped<IColorMixer, ColorMixer>();
            services.AddScoped<IScreenWidthProvider, ScreenWidthProvider>();
            // IThiefState is registered a few lines below; order does not matter because the
            // lambda resolves it only when IThiefViewer is requested.
            services.AddScoped<IThiefViewer>(provider =>
            {
                return new FormsThiefDialogViewerWrapper(provider.GetService<InvokeAsyncDispatcher>(),new ThiefDialogViewer(provider.GetService<MudBlazor.IDialogService>(), provider.GetService<IThiefState>()));
            });
            services.AddScoped<IThiefState, ThiefMemoryState>();
            services.AddScoped<StartedExecutionState>();
            services.AddScoped<HomeTransitionState>();
            services.AddScoped<FlowIcons>();

            // The callback handler resolved here is the scoped BrowserCallbackHandler registered
            // below.
            services.AddScoped<IAuthenticationNavigationManager>(provider => new AuthenticationManager(provider.GetService<IAuthenticationCallbackHandler>(), mainForm));
            services.AddScoped<AuthenticationState>();
            services.AddScoped<IMenuDisclosureState, MenuDisclosureStateContainer>();
            services.AddScoped<IAppConfigurationService, AppConfigurationService>();
            // This scoped BrowserCallbackHandler backs both callback interfaces below.
            services.AddScoped(provider =>
            {
                var openUrlSubscriber = new SingleSubscriber<OpenUrlInfo>();
                // The subscriber looks up IAuthenticationNavigationManager only when a URL is
                // published, not while the handler is built. This keeps construction from looping
                // back into AuthenticationManager, which itself needs this handler. If the lookup
                // yields null, the URL is dropped.
                openUrlSubscriber.Subscribe(openUrlInfo => provider.GetService<IAuthenticationNavigationManager>()?.OpenLoginPage(openUrlInfo.Url));
                return new BrowserCallbackHandler(openUrlSubscriber, provider.GetService<AuthenticationState>());
            });
            // Both callback interfaces forward to the same scoped handler, so within a scope the
            // listener and the handler are one object.
            services.AddScoped<IAuthenticationCallbackListener>(provider => provider.GetService<BrowserCallbackHandler>());
            services.AddScoped<IAuthenticationCallbackHandler>(provider => provider.GetService<BrowserCallbackHandler>());

            services.AddScoped<IQrCodeGenerator<string>>(_ => new QrCodeGeneratorService(200));
            services.AddTransient<ExecutionFactory>();
            // Transient presenters: each resolution calls the view injector again and gets a new
            // presenter.
            services.AddTransient<IUnconnectedViewPresenter>(provider => provider.GetService<IViewInjector>().CreateUnconnectedViewPresenter());
            services.AddTransient<ILoginViewPresenter>(provider => provider.GetService<IViewInjector>().CreateLoginViewPresenter());
            services.AddTransient<ICredentialsViewPresenter>(provider => provider.GetService<IViewInjector>().CreateExternalCredentialsViewPresenter());
            services.AddTransient<IHomeViewPresenter>(provider => provider.GetService<IViewInjector>().CreateHomeViewPresenter());
            services.AddTransient<IHomeNavControllerPresenter>(provider => provider.GetService<IViewInjector>().CreateHomeNavViewPresenter());
            services.AddTransient<IEnvironmentInfoPresenter<string>>(provider => provider.GetService<IViewInjector>().CreateEnvironmentViewPresenter());
            services.AddTransient<IOfflineViewPresenter>(provider => provider.GetService<IViewInjector>().CreateOfflineViewPresenter());
            services.AddTransient<IInboxPresenter>(provider => provider.GetService<IViewInjector>().CreateInboxViewPresenter());
            // Unlike the transients around them, these two providers are created once on first
            // resolution and kept for the container's lifetime.
            services.AddSingleton<IGridRowProvider>(provider => provider.GetService<IViewInjector>().CreateGridRowPerPageProvider());
            services.AddSingleton<IUserStepExpandedProvider>(provider => provider.GetService<IViewInjector>().CreateUserStepExpandedProvider());

            services.AddTransient<IHomeViewStrings>(provider => provider.GetService<IViewInjector>().CreateHomeViewStrings());
            services.AddTransient<IHomeNavControllerStrings>(provider => provider.GetService<IViewInjector>().CreateHomeNavControllerStrings());
            services.AddTransient<IExecutionStrings>(provider => provider.GetService<IViewInjector>().CreateExecutionStrings());
            services.AddTransient<IInboxStrings>(provider => provider.GetService<IViewInjector>().CreateInboxStrings());
            services.AddTransient<ILinkServiceStrings>(provider => provider.GetService<IViewInjector>().CreateServiceStrings());
            // IDialogStrings and IDatePickerStrings were also registered as singletons above.
            // Microsoft DI returns the last registration for a single GetService call, so these
            // injector-backed transients are what callers receive. Both registrations appear only
            // when all implementations are enumerated.
            services.AddTransient<IDialogStrings>(provider => provider.GetService<IViewInjector>().CreateDialogStrings());
            services.AddTransient<IGridStrings>(provider => provider.GetService<IViewInjector>().CreateGridStrings());
            services.AddTransient<IDatePickerStrings>(provider => provider.GetService<IViewInjector>().CreateDatePickerStrings());
            services.AddTransient<IOfflineViewStrings>(provider => provider.GetService<IViewInjector>().CreateOfflineStrings());
            services.AddTransient<IDateTimeStrings>(provider => provider.GetService<IViewInjector>().CreateDateTimeStrings());
            services.AddTransient<IStreamLogoResolver>(provider => provider.GetService<IViewInjector>().GetLogoResolver());

            services.AddSingleton<GridCalculatedSizeState>();
            services.AddSingleton<IColumnSizeLookup>(_ => ColumnWebSizeLookup.WebSizeLookup(1f));
            services.AddSingleton<GridColumnSizingCacheService>();
            // Built immediately with the dev flag rather than through a factory.
            services.AddSingleton(new UpdateService(isDev));

            services.AddTransient<IUnconnectedView, UnconnectedViewModel>();
            services.AddTransient<ILoginView, LoginViewModel>();
            services.AddTransient<ICredentialsView, ExternalCredentialsViewModel>();
            services.AddTransient<IHomeView, HomeViewModel>();
            services.AddTransient<IHomeNavControllerView, HomeNavControllerViewModel>();
            services.AddTransient<IOfflineView, OfflineViewModel>();
            services.AddTransient<IInboxView, InboxViewModel>();
            // These view models come from the injector, while the ones just above are constructed
            // by the container from their concrete types.
            services.AddTransient<IEnvironmentInfoView<string>>(provider => provider.GetService<IViewInjector>().CreateEnvironmentViewModel());
            services.AddTransient<ThiefViewModel>(provider => provider.GetService<IViewInjector>().CreateThiefViewModel());
            services.AddTransient<PreferenceViewModel>(provider => provider.GetService<IViewInjector>().CreatePreferenceViewModel());

            // Starts with no link, independent of _webLink.
            services.AddSingleton(_ => new WebLinkState(Actually.No<ExecutionWebLink>()));
            services.AddSingleton<IWebLinkHandlingService>(provider => provider.GetService<IViewInjector>().CreateWebLinkHandlingService());
            services.AddSingleton<JSRuntimeResolver>();
            // The manager is handed PrepareAsync, so the real ViewInjector is only built when that
            // delegate runs with a service provider.
            services.AddSingleton<IViewInjector>(_ => new SpecialViewInjectorManager(PrepareAsync));
            // Makes legacy code-page encodings available to Encoding.GetEncoding, which .NET does
            // not offer without this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Returns a value only when the entry exists and is non-empty. A missing key and an empty
        /// stored string both give no value, so the caller generates a new id in either case.
        /// </summary>
        private IMaybe<string> CheckDeviceId(IClientSecureStorage secureStorage, string deviceIdKey)
        {
            return secureStorage.HasEntry(deviceIdKey) ? Actually.Yes(secureStorage.ReadEntry(deviceIdKey)).Where(x => !string.IsNullOrEmpty(x)) : Actually.No<string>();
        }

        /// <summary>
        /// Files live in a fixed folder under the current user's local application data directory.
        /// </summary>
        private string GetFilesRootPath()
        {
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(appDataPath, "NCWebApp");
        }

        private async Task PrepareAsync(IServiceProvider serviceProvider)
        {
            // All file-backed storage for this run is rooted here; preferences get their own
            // subsector.
            var ioFilePersistentStorage = IOFilePersistentStorage.Create(GetFilesRootPath());

            var preferencesStorage = new PreferencesStorage(ioFilePersistentStorage.Subsector("preferences"));
            var preferenceStore = new PreferenceStore(preferencesStorage);
            var secureSessionStorage = new SecureSessionStorage();

            // First run: no entry, so a new GUID becomes the id and is saved. Later calls that
            // find the saved entry reuse it as the client id.
            var storedDeviceId = CheckDeviceId(secureSessionStorage, "device_id_browser");
            var deviceId = storedDeviceId.Select(x => x).Otherwise(Guid.NewGuid().ToString());
            if (storedDeviceId.IsNone())
            {
                await secureSessionStorage.AddEntry("device_id_browser", deviceId);
            }

            // Passed straight into ViewInjector.Create.
            var useCache = false;
            var httpClientFactory = serviceProvider.GetService<IHttpClientFactory>();
            var navigationManager = serviceProvider.GetService<INavigationManager>();
            // The same file storage object is reused as the home-state store.
            var mobileHomeState = ioFilePersistentStorage;
            var dialogViewer = serviceProvider.GetService<IDialogViewer>();
            var linkHandling = serviceProvider.GetService<ILinkHandlingService>();
            var thiefViewer = serviceProvider.GetService<IThiefViewer>();
            var startedExecutionState = serviceProvider.GetService<IThiefState>();
            var authenticationManager = serviceProvider.GetService<IAuthenticationNavigationManager>();
            var browserCallbackHandler = serviceProvider.GetService<BrowserCallbackHandler>();
            var qrCodeGenerator = serviceProvider.GetService<IQrCodeGenerator<string>>();
            var gpsService = serviceProvider.GetService<IGpsService>();
            var clientId = deviceId;
            // Null if the resolver cannot be resolved, thanks to the null-conditional call.
            var jsRuntime = serviceProvider.GetService<JSRuntimeResolver>()?.GetJsRuntime();
            // The injector is built before any JS service is initialized; clientId here is the
            // device id chosen above.
            var viewInjectorInstance = await ViewInjector.Create(useCache, httpClientFactory, navigationManager, mobileHomeState, preferenceStore, secureSessionStorage, preferencesStorage, dialogViewer, linkHandling, thiefViewer, startedExecutionState, authenticationManager, browserCallbackHandler, qrCodeGenerator, gpsService, jsRuntime, serviceProvider.GetService<IAppConfigurationService>(), serviceProvider.GetService<StartedExecutionState>(), clientId, serviceProvider.GetService<ISQLitePlatform>(), serviceProvider.GetService<UserLoggedInState>(), serviceProvider.GetService<ExecuteOnlyState>(), serviceProvider.GetService<WebLinkState>(), serviceProvider.GetService<GridColumnSizingCacheService>(), serviceProvider.GetService<CultureThreadHandler>(), serviceProvider.GetService<ISuitcaseStatusManager>(), serviceProvider.GetService<IOnlinenessStatusProvider>(), serviceProvider.GetService<MudBlazor.IDialogService>(), serviceProvider.GetService<IWalkLogger>());

            // The JS-backed services are initialized one after another, each awaited before the
            // next starts.
            await serviceProvider.GetService<WindowSizeManagerService>().Initialize();

            await serviceProvider.GetService<KeyEventService>().Initialize();

            await serviceProvider.GetService<FocusManager>().Setup();

            await serviceProvider.GetService<ITextMeasurerProvider>().Setup();

            await serviceProvider.GetService<ShowBlobImageService>().Setup();

            await serviceProvider.GetService<TextAreaResizerService>().Setup();
            // Resolves the registered manager, not the instance just built.
            var injector = serviceProvider.GetService<IViewInjector>();
            
            // The auth state check runs on the new instance before the manager is given it.
            viewInjectorInstance.CheckRegularAuthState();
            // The built instance is handed over only when the registered IViewInjector really is
            // the manager. Factories registered against IViewInjector then reach the instance
            // built here.
            if (injector is SpecialViewInjectorManager injectorManager)
            {
                injectorManager.Set(viewInjectorInstance);
            }


            // The update check runs last, after the injector has been handed over.
            await serviceProvider.GetService<UpdateService>().CheckForNewVersion();
        }
    }
}
