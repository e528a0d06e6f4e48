/*
 * Forwards each IViewInjector call to an inner injector that is supplied later through Set, so
 * callers can hold this object before the real injector exists. Until Set is called with a
 * non-null injector, IsInitialized reports false, and the void forwarders such as the setters,
 * RemoveErrandListPresenter and CheckRegularAuthState do nothing. Every other member that returns
 * a value throws ProgrammerSanityException. The only state kept here is that one reference. All
 * presenters, strings and services come from the inner injector, and Set may be called again to
 * swap it or with null to detach it.
 */
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;
using Presenter_Home_Offline = ElbeRix.Flow.Client.Presenter.Home.Offline;

namespace ElbeRix.Flow.Client.SharedWebComponents.Composition;

public class ViewInjectorManager : IViewInjector
{
    /// <summary>
    /// Null until Set runs. Each member reads it fresh on every call, so a later Set takes effect
    /// from the next call on.
    /// </summary>
    private IViewInjector _viewInjector;

    /// <summary>
    /// Never throws: a missing inner injector yields false instead of an exception, so callers can
    /// check this before using the other members.
    /// </summary>
    public bool IsInitialized => _viewInjector?.IsInitialized == true;

    /// <summary>
    /// There is no null check, so passing null detaches the inner injector and the wrapper goes
    /// back to throwing or ignoring calls.
    /// </summary>
    public void Set(IViewInjector viewInjector) => _viewInjector = viewInjector;

    /// <summary>
    /// Two cases end in the exception: no inner injector, or an inner injector whose call returns
    /// null, since ?. and ?? treat both alike. The other reference-returning members below follow
    /// the same pattern.
    /// </summary>
    public ILoginViewPresenter CreateLoginViewPresenter() => _viewInjector?.CreateLoginViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IUnconnectedViewPresenter CreateUnconnectedViewPresenter() => _viewInjector?.CreateUnconnectedViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IHomeNavControllerPresenter CreateHomeNavViewPresenter() => _viewInjector?.CreateHomeNavViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IHomeViewPresenter CreateHomeViewPresenter() => _viewInjector?.CreateHomeViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// The throw sits inside the parentheses because the result is a ValueTask struct, which ?.
    /// would turn into a nullable. So only a missing injector throws, and the inner result is
    /// passed through as is.
    /// </summary>
    public ValueTask<IExecutionViewPresenter> CreateExecutionViewPresenter() => (_viewInjector
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).CreateExecutionViewPresenter();

    public ICredentialsViewPresenter CreateExternalCredentialsViewPresenter() => _viewInjector?.CreateExternalCredentialsViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IEnvironmentInfoPresenter<string> CreateEnvironmentViewPresenter() => _viewInjector?.CreateEnvironmentViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public Presenter_Home_Offline.IOfflineViewPresenter CreateOfflineViewPresenter() => _viewInjector?.CreateOfflineViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public Presenter_Home_Offline.ISuitcaseDownloadOperationFactory CreateSuitcaseDownloadOperationFactory() => _viewInjector?.CreateSuitcaseDownloadOperationFactory()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IInboxPresenter CreateInboxViewPresenter() => _viewInjector?.CreateInboxViewPresenter()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public ThiefViewModel CreateThiefViewModel() => _viewInjector?.CreateThiefViewModel()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public PreferenceViewModel CreatePreferenceViewModel() => _viewInjector?.CreatePreferenceViewModel()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IStreamLogoResolver GetLogoResolver() => _viewInjector?.GetLogoResolver()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// A null IMaybe from the inner injector throws just like a missing injector, so callers get
    /// either a Maybe or an exception, not null.
    /// </summary>
    public IMaybe<IGridDetailPresenter> GetGridDetailPresenter(GridRowId gridRowId) => _viewInjector?.GetGridDetailPresenter(gridRowId)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IMaybe<IListSelectionListPresenter> GetListPresenter(ListSelectionInstanceId instanceId) => _viewInjector?.GetListPresenter(instanceId)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IMaybe<IAnnotationPresenter> GetCameraAnnotationPresenter(CameraInstanceId instanceId) => _viewInjector?.GetCameraAnnotationPresenter(instanceId)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IMaybe<IAnnotationPresenter> GetGalleryAnnotationPresenter(System.Guid instanceId) => _viewInjector?.GetGalleryAnnotationPresenter(instanceId)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IMaybe<ISubTaskErrandListPresenter> GetErrandListPresenter(System.Guid errandListId) => _viewInjector?.GetErrandListPresenter(errandListId)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// Unlike the getters, the void forwarders use ?. alone. With no inner injector the call is
    /// silently skipped, so data passed before Set is lost rather than reported.
    /// </summary>
    public void RemoveErrandListPresenter(System.Guid errandListId) => _viewInjector?.RemoveErrandListPresenter(errandListId);

    /// <summary>
    /// Nothing is remembered here, so if Set is called afterwards the new inner injector never sees
    /// this start info.
    /// </summary>
    public void SetExecutionStartInfo(ExecutionStartInfo executionStartInfo) => _viewInjector?.SetExecutionStartInfo(executionStartInfo);

    /// <summary>
    /// A null id reaches the inner injector unchanged, while a missing inner injector drops the
    /// call.
    /// </summary>
    public void SetExecutionJobInfo(System.Guid? id) => _viewInjector?.SetExecutionJobInfo(id);

    public void SetExternalCredentialsStartInfo(CredentialViewParams credentialViewParams) => _viewInjector?.SetExternalCredentialsStartInfo(credentialViewParams);

    public void SetInboxInfo(System.Guid inboxId) => _viewInjector?.SetInboxInfo(inboxId);

    /// <summary>
    /// Task returns use the ?. form, so a null Task from the inner injector also raises the
    /// exception. A task that later faults is handed back as it is rather than thrown here.
    /// </summary>
    public Task<bool> PreparePublicUser(string serverAddress, string publicUserName) => _viewInjector?.PreparePublicUser(serverAddress, publicUserName)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// A bool can't go through ?. without becoming bool?, so the throw guards the reference itself
    /// and the inner answer is returned unchanged.
    /// </summary>
    public bool IsConnectedToServer(string serverAddress) => (_viewInjector
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).IsConnectedToServer(serverAddress);

    public Task<bool> TryConnectToServer(string serverAddress) => _viewInjector?.TryConnectToServer(serverAddress)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public Task ProcessWebLink(ExecutionWebLink executionWebLink) => _viewInjector?.ProcessWebLink(executionWebLink)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// This is another void forwarder: with no inner injector the auth state check simply does not
    /// run.
    /// </summary>
    public void CheckRegularAuthState() => _viewInjector?.CheckRegularAuthState();

    public IGridStrings CreateGridStrings() => _viewInjector?.CreateGridStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IHomeViewStrings CreateHomeViewStrings() => _viewInjector?.CreateHomeViewStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IHomeNavControllerStrings CreateHomeNavControllerStrings() => _viewInjector?.CreateHomeNavControllerStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IUnsupportedControlStrings CreateUnsupportedStrings() => _viewInjector?.CreateUnsupportedStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IExecutionStrings CreateExecutionStrings() => _viewInjector?.CreateExecutionStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IInboxStrings CreateInboxStrings() => _viewInjector?.CreateInboxStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IDialogStrings CreateDialogStrings() => _viewInjector?.CreateDialogStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IDatePickerStrings CreateDatePickerStrings() => _viewInjector?.CreateDatePickerStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public Presenter_Home_Offline.IOfflineViewStrings CreateOfflineStrings() => _viewInjector?.CreateOfflineStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IDateTimeStrings CreateDateTimeStrings() => _viewInjector?.CreateDateTimeStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// Preferences come from the inner injector on every call and nothing is cached, so after a new
    /// Set a different preferences object may be returned.
    /// </summary>
    public IPreferences GetPreferences() => _viewInjector?.GetPreferences()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IMaybe<ISignatureFullscreenPresenter> GetSignaturePresenter(SignatureInstanceId instanceId) => _viewInjector?.GetSignaturePresenter(instanceId)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IWedgeScannerListener GetWedgeScannerListener() => _viewInjector?.GetWedgeScannerListener()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public Services.SoundService GetSoundService() => _viewInjector?.GetSoundService()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IGridRowProvider CreateGridRowPerPageProvider() => _viewInjector?.CreateGridRowPerPageProvider()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IUserStepExpandedProvider CreateUserStepExpandedProvider() => _viewInjector?.CreateUserStepExpandedProvider()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IWebLinkHandlingService CreateWebLinkHandlingService() => _viewInjector?.CreateWebLinkHandlingService()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public ILinkServiceStrings CreateServiceStrings() => _viewInjector?.CreateServiceStrings()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    public IEnvironmentInfoView<string> CreateEnvironmentViewModel() => _viewInjector?.CreateEnvironmentViewModel()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// HasSession, HasContact and HasCredentialsViewPerm all use the parenthesised guard, so with
    /// no inner injector they throw rather than report false. Check IsInitialized first when an
    /// absent injector should count as no.
    /// </summary>
    public bool HasSession() => (_viewInjector
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).HasSession();

    public bool HasContact() => (_viewInjector
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).HasContact();

    public Task<bool> TryRestoreSession(System.Guid sitting) => _viewInjector?.TryRestoreSession(sitting)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// All seven arguments are passed through untouched, including nulls, and none is checked here.
    /// </summary>
    public Task ProcessStartPortalRequest(System.Guid? workflowId,
                                          System.Guid? inboxId,
                                          string inboxTaskId,
                                          string tableData,
                                          System.Collections.Generic.IDictionary<string, string> tableOperationParameters,
                                          string proxyUrl,
                                          System.Collections.Generic.List<string> externals) => _viewInjector?.ProcessStartPortalRequest(workflowId, inboxId, inboxTaskId, tableData, tableOperationParameters, proxyUrl, externals)
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// This is a setter: the token is dropped when no inner injector is set, and nothing is stored
    /// for a later Set.
    /// </summary>
    public void SetInjectableToken(IMaybe<SharedOpenIdAuthenticationInfo> injectedToken) => _viewInjector?.SetInjectableToken(injectedToken);

    /// <summary>
    /// Although it only cancels, this throws when no injector is set, unlike the void forwarders,
    /// because it must return a Task.
    /// </summary>
    public Task TryCancelJob() => _viewInjector?.TryCancelJob()
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...");

    /// <summary>
    /// Uses the same guard as HasSession, so it throws rather than returning false when unset.
    /// </summary>
    public bool HasCredentialsViewPerm() => (_viewInjector
        ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).HasCredentialsViewPerm();
}
