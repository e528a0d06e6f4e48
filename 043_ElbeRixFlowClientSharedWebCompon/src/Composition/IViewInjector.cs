/*
 * Gives the view layer one entry point for presenters, view models, string tables and services,
 * along with session and server operations. The Create methods return presenters, view models,
 * string sets and providers. The Get methods either fetch shared services or look up presenters by
 * instance id. The id lookups return IMaybe, so an unknown id is a normal result rather than a
 * null. The Set methods take context values such as job, start, credential and inbox information.
 * Async methods cover connecting, restoring sessions and processing portal and web-link requests.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Composition;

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
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IViewInjector
{
    /// <summary>
    ///     Indicates if the viewInjector is instantiated. This is needed to check if some components need to be initialized.
    /// </summary>
    bool IsInitialized { get; }

    IUnconnectedViewPresenter CreateUnconnectedViewPresenter();

    ILoginViewPresenter CreateLoginViewPresenter();

    IHomeNavControllerPresenter CreateHomeNavViewPresenter();

    IHomeViewPresenter CreateHomeViewPresenter();

    /// <summary>
    /// This is the only factory that returns a ValueTask, so callers must await it before they can
    /// use the presenter.
    /// </summary>
    ValueTask<IExecutionViewPresenter> CreateExecutionViewPresenter();

    ICredentialsViewPresenter CreateExternalCredentialsViewPresenter();

    IEnvironmentInfoPresenter<string> CreateEnvironmentViewPresenter();

    IOfflineViewPresenter CreateOfflineViewPresenter();

    ISuitcaseDownloadOperationFactory CreateSuitcaseDownloadOperationFactory();

    IInboxPresenter CreateInboxViewPresenter();

    ThiefViewModel CreateThiefViewModel();

    PreferenceViewModel CreatePreferenceViewModel();

    IStreamLogoResolver GetLogoResolver();

    /// <summary>
    /// Each lookup is keyed by its own typed id. Callers must handle the empty IMaybe case.
    /// </summary>
    IMaybe<IGridDetailPresenter> GetGridDetailPresenter(GridRowId gridRowId);

    IMaybe<IListSelectionListPresenter> GetListPresenter(ListSelectionInstanceId instanceId);

    IMaybe<ISignatureFullscreenPresenter> GetSignaturePresenter(SignatureInstanceId instanceId);

    IMaybe<IAnnotationPresenter> GetCameraAnnotationPresenter(CameraInstanceId instanceId);

    /// <summary>
    /// The gallery and errand-list lookups take a raw Guid, unlike the typed ids of the other
    /// lookups.
    /// </summary>
    IMaybe<IAnnotationPresenter> GetGalleryAnnotationPresenter(Guid instanceId);

    IMaybe<ISubTaskErrandListPresenter> GetErrandListPresenter(Guid errandListId);

    /// <summary>
    /// Takes the same Guid that GetErrandListPresenter uses, so an id can be looked up and later
    /// removed with one value.
    /// </summary>
    void RemoveErrandListPresenter(Guid errandListId);

    /// <summary>
    /// The parameter is a nullable Guid, so null is an accepted argument.
    /// </summary>
    void SetExecutionJobInfo(Guid? id);

    void SetExecutionStartInfo(ExecutionStartInfo executionStartInfo);

    void SetExternalCredentialsStartInfo(CredentialViewParams credentialViewParams);

    void SetInboxInfo(Guid inboxId);
    /// <summary>
    /// These calls report their outcome as a bool from the task. Callers should check the result
    /// and not assume success.
    /// </summary>
    Task<bool> PreparePublicUser(string serverAddress, string publicUserName);
    bool IsConnectedToServer(string serverAddress);
    Task<bool> TryConnectToServer(string serverAddress);
    Task ProcessWebLink(global::ElbeRix.Flow.Client.SharedWebComponents.Misc.Link.ExecutionWebLink webLink);
    void CheckRegularAuthState();
    IGridStrings CreateGridStrings();
    IHomeViewStrings CreateHomeViewStrings();
    IHomeNavControllerStrings CreateHomeNavControllerStrings();
    IUnsupportedControlStrings CreateUnsupportedStrings();
    ILinkServiceStrings CreateServiceStrings();
    IExecutionStrings CreateExecutionStrings();
    IInboxStrings CreateInboxStrings();
    IDialogStrings CreateDialogStrings();
    IDatePickerStrings CreateDatePickerStrings();
    IOfflineViewStrings CreateOfflineStrings();
    IDateTimeStrings CreateDateTimeStrings();

    IPreferences GetPreferences();

    IWedgeScannerListener GetWedgeScannerListener();
    SoundService GetSoundService();
    IGridRowProvider CreateGridRowPerPageProvider();
    IUserStepExpandedProvider CreateUserStepExpandedProvider();
    IWebLinkHandlingService CreateWebLinkHandlingService();
    IEnvironmentInfoView<string> CreateEnvironmentViewModel();
    bool HasSession();
    bool HasContact();
    /// <summary>
    /// Takes a Guid and reports through its bool result whether a session was restored.
    /// </summary>
    Task<bool> TryRestoreSession(Guid sitting);
    /// <summary>
    /// Most arguments are nullable or reference types, so callers may pass any subset of workflow,
    /// inbox, table data and proxy values.
    /// </summary>
    Task ProcessStartPortalRequest(Guid? workflowId, Guid? inboxId, string inboxTaskId, string tableData, IDictionary<string, string> tableOperationParameters, string proxyUrl, List<string> externals);
    /// <summary>
    /// Accepts an IMaybe so that no token can be passed explicitly instead of as null.
    /// </summary>
    void SetInjectableToken(IMaybe<global::ElbeRix.Flow.Communication.DC.Authentication.SharedOpenIdAuthenticationInfo> injectedToken);
    Task TryCancelJob();
    bool HasCredentialsViewPerm();
}
