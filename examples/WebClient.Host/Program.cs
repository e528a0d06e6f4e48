// Example host of the web client's components (043) in the browser: the services registered as
// 020's Startup registers them for its window, with the browser's own parts (storage in the
// browser's memory file system, onlineness from navigator.onLine, no self-update, sign-in pages
// in the same tab).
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
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Web.Svgs;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;
using MudBlazor.Services;
using Syncfusion.Blazor;
using WebClient.Host;

// CreateDefault sets up the WebAssembly host with its default configuration and logging. Every
// registration below must be made before Build on the last line, because the service collection is
// fixed once the host is built.
var builder = WebAssemblyHostBuilder.CreateDefault(args);
// The App component is rendered into the host page's element that the CSS selector #app matches.
builder.RootComponents.Add<App>("#app");
var services = builder.Services;
// The parameterless call adds IHttpClientFactory, which Prepare passes to ViewInjector.Create. The
// named client on the next line comes from the same factory.
services.AddHttpClient();
// HttpClient's default timeout is 100 seconds. Timeout.InfiniteTimeSpan turns it off for clients
// made under the name RemoteChannelClient, so a request on that client ends only when the server
// answers or its cancellation token fires.
services.AddHttpClient("RemoteChannelClient", client => client.Timeout = Timeout.InfiniteTimeSpan);
services.AddMudServices();
services.AddSyncfusionBlazor();
// One WalkLogger object is registered under both interfaces, so whatever is written through
// IWalkLogger is on the very object that IWalkLoggerReader returns. Registering the type twice
// would give two separate loggers.
var walkLogger = new WalkLogger();
services.AddSingleton<IWalkLogger>(walkLogger);
services.AddSingleton<IWalkLoggerReader>(walkLogger);
// Factory registrations run only on first resolution. Every consumer of UserLoggedInState and
// ExecuteOnlyState therefore shares one object, starting as Anonymous and Normal, and Prepare
// passes those same objects into ViewInjector.Create.
services.AddSingleton(_ => new UserLoggedInState { UserType = UserType.Anonymous });
services.AddSingleton(_ => new ExecuteOnlyState { RunMode = RunMode.Normal });
// In Blazor WebAssembly the IJSRuntime also implements IJSInProcessRuntime, which allows
// synchronous JavaScript calls. On a host whose runtime does not implement it, the cast throws
// InvalidCastException.
services.AddSingleton<IOnlinenessStatusProvider>(provider => new BrowserOnlineness((IJSInProcessRuntime)provider.GetRequiredService<IJSRuntime>()));
// This lambda, like every registration that calls IViewInjector, runs at resolution time rather
// than here, so it does not matter that IViewInjector is registered last. Each call goes through
// the ViewInjectorManager singleton, which receives its injector from Prepare via Set. Transient
// registrations build a new object on every resolution.
services.AddTransient<ISuitcaseDownloadOperationFactory>(provider => provider.GetService<IViewInjector>().CreateSuitcaseDownloadOperationFactory());
services.AddSingleton<ISuitcaseStatusManager>(_ => new SuitcaseStatusManager(new UIThreadRunner()));
services.AddSingleton(_ => new CultureThreadHandler());
services.AddSingleton<ISQLitePlatform, WebSqlLitePlatform>();
// A Blazor WebAssembly app has a single scope for its lifetime, so the AddScoped registrations
// here in effect give one object per app, as singletons do.
services.AddScoped<CameraScriptHelper>();
services.AddSingleton(provider => new WindowSizeManagerService(provider.GetService<IJSRuntime>()));
services.AddSingleton<IUserStepState, UserStepState>();
services.AddSingleton<IHomeViewCardFocusState, HomeViewCardFocusState>();
services.AddSingleton<IHomeViewDrawerMenuFocusState, HomeViewDrawerMenuFocusState>();
services.AddSingleton(provider => new KeyEventService(provider.GetService<IJSRuntime>()));
services.AddSingleton<ISubTaskItemState, SubTaskItemState>();
services.AddSingleton<IGpsService>(provider => new LocationService(provider.GetService<IJSRuntime>()));
services.AddSingleton(provider => new FocusManager(provider.GetService<IJSRuntime>()));
services.AddSingleton(provider => new ShowBlobImageService(provider.GetService<IJSRuntime>()));
services.AddSingleton(provider => new TextAreaResizerService(provider.GetService<IJSRuntime>()));
services.AddScoped<INavigationManager, CustomNavigationManager>();
services.AddScoped<ILinkHandlingService, LinkService>();
services.AddScoped<IColorHelper, ColorHelper>();
services.AddScoped<IIconSvgHelper, IconSvgHelper>();
services.AddScoped<ILoginLogoHelper, LoginLogoHelper>();
// DialogViewer, ThiefDialogViewer and the callback handler below fetch their dependencies with
// GetService inside the factory, which returns null rather than throwing for an unregistered type.
// MudBlazor's IDialogService comes from AddMudServices.
services.AddScoped<IDialogViewer>(provider => new DialogViewer(provider.GetService<MudBlazor.IDialogService>()));
services.AddScoped<ITextMeasurerProvider>(provider => new WebTextMeasurerProvider(provider.GetService<IJSRuntime>()));
services.AddScoped<IColorMixer, ColorMixer>();
services.AddScoped<IScreenWidthProvider, ScreenWidthProvider>();
// IThiefState is resolved only when IThiefViewer is first built, so its registration on the next
// line is in place in time even though it follows this one. Both come from the same scope, so the
// viewer holds the same ThiefMemoryState that other consumers get.
services.AddScoped<IThiefViewer>(provider => new ThiefDialogViewer(provider.GetService<MudBlazor.IDialogService>(), provider.GetService<IThiefState>()));
services.AddScoped<IThiefState, ThiefMemoryState>();
services.AddScoped<StartedExecutionState>();
services.AddScoped<HomeTransitionState>();
services.AddScoped<FlowIcons>();
services.AddScoped<IAuthenticationNavigationManager, AuthenticationNavigationManager>();
services.AddScoped<AuthenticationState>();
services.AddScoped<IMenuDisclosureState, MenuDisclosureStateContainer>();
services.AddScoped<IAppConfigurationService, AppConfigurationService>();
// BrowserCallbackHandler is registered under its own type so that the two interface registrations
// after it resolve to this one instance per scope. The subscriber's callback resolves
// IAuthenticationNavigationManager each time a URL arrives, not when the handler is built, and
// opens the login page at info.Url; the ?. skips the call if no manager is returned.
services.AddScoped(provider =>
{
    var openUrl = new SingleSubscriber<OpenUrlInfo>();
    openUrl.Subscribe(info => provider.GetService<IAuthenticationNavigationManager>()?.OpenLoginPage(info.Url));
    return new BrowserCallbackHandler(openUrl, provider.GetService<AuthenticationState>());
});
// Both interfaces return the same BrowserCallbackHandler from the scope, so code reached through
// either one shares that handler's AuthenticationState and subscriber.
services.AddScoped<IAuthenticationCallbackListener>(provider => provider.GetService<BrowserCallbackHandler>());
services.AddScoped<IAuthenticationCallbackHandler>(provider => provider.GetService<BrowserCallbackHandler>());
services.AddScoped<IQrCodeGenerator<string>>(_ => new QrCodeGeneratorService(200));
services.AddTransient<ExecutionFactory>();
services.AddTransient<IUnconnectedViewPresenter>(provider => provider.GetService<IViewInjector>().CreateUnconnectedViewPresenter());
services.AddTransient<ILoginViewPresenter>(provider => provider.GetService<IViewInjector>().CreateLoginViewPresenter());
services.AddTransient<ICredentialsViewPresenter>(provider => provider.GetService<IViewInjector>().CreateExternalCredentialsViewPresenter());
services.AddTransient<IHomeViewPresenter>(provider => provider.GetService<IViewInjector>().CreateHomeViewPresenter());
services.AddTransient<IHomeNavControllerPresenter>(provider => provider.GetService<IViewInjector>().CreateHomeNavViewPresenter());
services.AddTransient<IEnvironmentInfoPresenter<string>>(provider => provider.GetService<IViewInjector>().CreateEnvironmentViewPresenter());
services.AddTransient<IOfflineViewPresenter>(provider => provider.GetService<IViewInjector>().CreateOfflineViewPresenter());
services.AddTransient<IInboxPresenter>(provider => provider.GetService<IViewInjector>().CreateInboxViewPresenter());
// Unlike the transient factories around them, these two are singletons: the injector is asked
// once, on first resolution, and that object is kept for the app's lifetime.
services.AddSingleton<IGridRowProvider>(provider => provider.GetService<IViewInjector>().CreateGridRowPerPageProvider());
services.AddSingleton<IUserStepExpandedProvider>(provider => provider.GetService<IViewInjector>().CreateUserStepExpandedProvider());
services.AddTransient<IHomeViewStrings>(provider => provider.GetService<IViewInjector>().CreateHomeViewStrings());
services.AddTransient<IHomeNavControllerStrings>(provider => provider.GetService<IViewInjector>().CreateHomeNavControllerStrings());
services.AddTransient<IExecutionStrings>(provider => provider.GetService<IViewInjector>().CreateExecutionStrings());
services.AddTransient<IInboxStrings>(provider => provider.GetService<IViewInjector>().CreateInboxStrings());
services.AddTransient<ILinkServiceStrings>(provider => provider.GetService<IViewInjector>().CreateServiceStrings());
services.AddTransient<IDialogStrings>(provider => provider.GetService<IViewInjector>().CreateDialogStrings());
services.AddTransient<IGridStrings>(provider => provider.GetService<IViewInjector>().CreateGridStrings());
services.AddTransient<IDatePickerStrings>(provider => provider.GetService<IViewInjector>().CreateDatePickerStrings());
services.AddTransient<IOfflineViewStrings>(provider => provider.GetService<IViewInjector>().CreateOfflineStrings());
services.AddTransient<IDateTimeStrings>(provider => provider.GetService<IViewInjector>().CreateDateTimeStrings());
services.AddTransient<IStreamLogoResolver>(provider => provider.GetService<IViewInjector>().GetLogoResolver());
services.AddSingleton<GridCalculatedSizeState>();
services.AddSingleton<IColumnSizeLookup>(_ => ColumnWebSizeLookup.WebSizeLookup(1f));
services.AddSingleton<GridColumnSizingCacheService>();
// The container builds the view models for these interfaces from their constructors, while those
// registered after this group come from the injector.
services.AddTransient<IUnconnectedView, UnconnectedViewModel>();
services.AddTransient<ILoginView, LoginViewModel>();
services.AddTransient<ICredentialsView, ExternalCredentialsViewModel>();
services.AddTransient<IHomeView, HomeViewModel>();
services.AddTransient<IHomeNavControllerView, HomeNavControllerViewModel>();
services.AddTransient<IOfflineView, OfflineViewModel>();
services.AddTransient<IInboxView, InboxViewModel>();
services.AddTransient<IEnvironmentInfoView<string>>(provider => provider.GetService<IViewInjector>().CreateEnvironmentViewModel());
services.AddTransient<ThiefViewModel>(provider => provider.GetService<IViewInjector>().CreateThiefViewModel());
services.AddTransient<PreferenceViewModel>(provider => provider.GetService<IViewInjector>().CreatePreferenceViewModel());
services.AddSingleton(_ => new WebLinkState(Actually.No<ExecutionWebLink>()));
services.AddSingleton<IWebLinkHandlingService>(provider => provider.GetService<IViewInjector>().CreateWebLinkHandlingService());
services.AddSingleton<IViewInjector, ViewInjectorManager>();
// Build freezes the registrations; RunAsync starts rendering App and completes only when the host
// shuts down.
await builder.Build().RunAsync();

/// <summary>The view injector, made once the page runs, as 020's PrepareAsync makes it.</summary>
public static class Preparation
{
    /// <summary>
    /// Creates the storages anew on each call and passes them, the registered services and a new
    /// Guid string to ViewInjector.Create. It then awaits the setup of six JavaScript-backed
    /// services one after another, checks the authentication state, and only last hands the
    /// injector to the ViewInjectorManager registered as IViewInjector.
    /// </summary>
    public static async Task Prepare(IServiceProvider provider)
    {
        var storage = new InMemoryStorage();
        // The same MemoryPreferencesStorage object goes to Create twice, once wrapped in a
        // PreferenceStore and once as it is, so both paths read and write the same values.
        var preferencesStorage = new MemoryPreferencesStorage();
        var secure = new MemorySecureStorage();
        var js = provider.GetService<IJSRuntime>();
        // Every service fetched here is registered in the top-level statements, MudBlazor's
        // IDialogService through AddMudServices. The Guid is generated per call, so each run of
        // Prepare gives the injector a different string in that position.
        var injector = await ViewInjector.Create(true, provider.GetService<IHttpClientFactory>(), provider.GetService<INavigationManager>(), storage,
            new PreferenceStore(preferencesStorage), secure, preferencesStorage, provider.GetService<IDialogViewer>(),
            provider.GetService<ILinkHandlingService>(), provider.GetService<IThiefViewer>(), provider.GetService<IThiefState>(),
            provider.GetService<IAuthenticationNavigationManager>(), provider.GetService<BrowserCallbackHandler>(),
            provider.GetService<IQrCodeGenerator<string>>(), provider.GetService<IGpsService>(), js, provider.GetService<IAppConfigurationService>(),
            provider.GetService<StartedExecutionState>(), Guid.NewGuid().ToString(), provider.GetService<ISQLitePlatform>(),
            provider.GetService<UserLoggedInState>(), provider.GetService<ExecuteOnlyState>(), provider.GetService<WebLinkState>(),
            provider.GetService<GridColumnSizingCacheService>(), provider.GetService<CultureThreadHandler>(), provider.GetService<ISuitcaseStatusManager>(),
            provider.GetService<IOnlinenessStatusProvider>(), provider.GetService<MudBlazor.IDialogService>(), provider.GetService<IWalkLogger>());
        // Each Initialize or Setup is awaited before the next one starts, so these JavaScript-side
        // setups run in this order. An exception in one stops the rest, and the manager never
        // receives the injector.
        await provider.GetService<WindowSizeManagerService>().Initialize();
        await provider.GetService<KeyEventService>().Initialize();
        await provider.GetService<FocusManager>().Setup();
        await provider.GetService<ITextMeasurerProvider>().Setup();
        await provider.GetService<ShowBlobImageService>().Setup();
        await provider.GetService<TextAreaResizerService>().Setup();
        // The authentication state is checked before the manager receives the injector. The cast
        // on the next line needs IViewInjector to resolve to ViewInjectorManager, as its
        // registration makes it, and throws InvalidCastException otherwise.
        injector.CheckRegularAuthState();
        ((ViewInjectorManager)provider.GetService<IViewInjector>()).Set(injector);
    }
}
