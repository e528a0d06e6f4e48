/*
 * Forwards its IViewInjector presenter, string and session members to an inner injector that is
 * supplied later through Set, so this object can exist before the real injector does. Setup only
 * awaits the delegate given to the constructor with the service provider. Nothing in this class
 * calls Set, so other code has to do that before any forwarding member is used. Until then the
 * returning members throw ProgrammerSanityException, the void forwarding members silently do
 * nothing, and Completed and IsInitialized report false. Once Set has run, each call passes
 * straight through to the stored injector, and a later Set replaces it for every following call.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Authentication;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Web.Forms
{
	public class SpecialViewInjectorManager : IViewInjector
	{
		/// <summary>
		/// Run by Setup with the provider it receives; the constructor only stores it, so no
		/// preparation happens until Setup is awaited.
		/// </summary>
		private readonly Func<IServiceProvider, Task> _prepareAsync;
		/// <summary>
		/// Null until Set is called. Every forwarding member checks it, either directly or through
		/// GetViewInjector, and that null check decides between forwarding and throwing.
		/// </summary>
		private IViewInjector? _viewInjector;

		public SpecialViewInjectorManager(Func<IServiceProvider, Task> prepareAsync)
		{
			_prepareAsync = prepareAsync;
		}

		/// <summary>
		/// Stores the injector that all later calls forward to. A second call replaces the first,
		/// and the previous one is neither reset nor disposed here.
		/// </summary>
		public void Set(IViewInjector viewInjector)
		{
			_viewInjector = viewInjector;
		}

		/// <summary>
		/// Same test as IsInitialized: both turn true as soon as Set stores a non-null injector.
		/// </summary>
		public bool Completed => _viewInjector != null;

		#region From IViewInjector

		/// <summary>
		/// Awaits only the constructor's delegate, and any exception from it propagates to the
		/// caller. Completing it does not by itself make Completed true, because only Set assigns
		/// the inner injector.
		/// </summary>
		public async Task Setup(IServiceProvider provider)
		{
			await _prepareAsync(provider);
		}

		/// <summary>
		/// The null-forgiving operator only silences the compiler warning. Before Set this still
		/// returns null, which is why the callers below use ?. followed by ?? throw.
		/// </summary>
		public IViewInjector GetViewInjector()
		{
			return _viewInjector!;
		}

		/// <summary>
		/// The ?? throw fires when the injector is missing and also when the inner injector itself
		/// returns null, so a caller never receives null from these factory members.
		/// </summary>
		public ILoginViewPresenter CreateLoginViewPresenter()
		{
			return GetViewInjector()?.CreateLoginViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public bool IsInitialized => _viewInjector != null;

		public IUnconnectedViewPresenter CreateUnconnectedViewPresenter()
		{
			return GetViewInjector()?.CreateUnconnectedViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IHomeNavControllerPresenter CreateHomeNavViewPresenter()
		{
			return GetViewInjector()?.CreateHomeNavViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IHomeViewPresenter CreateHomeViewPresenter()
		{
			return GetViewInjector()?.CreateHomeViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// ValueTask&lt;T&gt; is a struct, so ?. lifts it to a nullable value and ?? throw fires
		/// only when the injector is unset. That throw happens synchronously here, not inside the
		/// returned ValueTask.
		/// </summary>
		public ValueTask<IExecutionViewPresenter> CreateExecutionViewPresenter()
		{
			return GetViewInjector()?.CreateExecutionViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public ICredentialsViewPresenter CreateExternalCredentialsViewPresenter()
		{
			return GetViewInjector()?.CreateExternalCredentialsViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IEnvironmentInfoPresenter<string> CreateEnvironmentViewPresenter()
		{
			return GetViewInjector()?.CreateEnvironmentViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IOfflineViewPresenter CreateOfflineViewPresenter()
		{
			return GetViewInjector()?.CreateOfflineViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public ISuitcaseDownloadOperationFactory CreateSuitcaseDownloadOperationFactory()
		{
			return GetViewInjector()?.CreateSuitcaseDownloadOperationFactory() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IInboxPresenter CreateInboxViewPresenter()
		{
			return GetViewInjector()?.CreateInboxViewPresenter() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public ThiefViewModel CreateThiefViewModel()
		{
			return GetViewInjector()?.CreateThiefViewModel() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public PreferenceViewModel CreatePreferenceViewModel()
		{
			return GetViewInjector()?.CreatePreferenceViewModel() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IStreamLogoResolver GetLogoResolver()
		{
			return GetViewInjector()?.GetLogoResolver() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// The inner injector's IMaybe result, present or absent, is passed back unchanged; only a
		/// null reference or a missing injector throws.
		/// </summary>
		public IMaybe<IGridDetailPresenter> GetGridDetailPresenter(GridRowId gridRowId)
		{
			return GetViewInjector()?.GetGridDetailPresenter(gridRowId) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IMaybe<IListSelectionListPresenter> GetListPresenter(ListSelectionInstanceId instanceId)
		{
			return GetViewInjector()?.GetListPresenter(instanceId) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IMaybe<IAnnotationPresenter> GetCameraAnnotationPresenter(CameraInstanceId instanceId)
		{
			return GetViewInjector()?.GetCameraAnnotationPresenter(instanceId) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// Reads the field directly instead of calling GetViewInjector; the outcome is the same,
		/// since GetViewInjector adds no check of its own.
		/// </summary>
		public IMaybe<IAnnotationPresenter> GetGalleryAnnotationPresenter(Guid instanceId)
		{
			return _viewInjector?.GetGalleryAnnotationPresenter(instanceId) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IMaybe<ISubTaskErrandListPresenter> GetErrandListPresenter(Guid errandListId)
		{
			return GetViewInjector()?.GetErrandListPresenter(errandListId) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// Unlike the factories, the void members use ?. alone: with no injector set they return
		/// without doing anything and without reporting it.
		/// </summary>
		public void RemoveErrandListPresenter(Guid errandListId)
		{
			GetViewInjector()?.RemoveErrandListPresenter(errandListId);
		}

		public void SetExecutionStartInfo(ExecutionStartInfo executionStartInfo)
		{
			GetViewInjector()?.SetExecutionStartInfo(executionStartInfo);
		}

		/// <summary>
		/// The nullable id is handed on as it is, including null.
		/// </summary>
		public void SetExecutionJobInfo(Guid? id)
		{
			GetViewInjector()?.SetExecutionJobInfo(id);
		}

		public void SetExternalCredentialsStartInfo(CredentialViewParams credentialViewParams)
		{
			GetViewInjector()?.SetExternalCredentialsStartInfo(credentialViewParams);
		}

		public void SetInboxInfo(Guid inboxId)
		{
			GetViewInjector()?.SetInboxInfo(inboxId);
		}

		/// <summary>
		/// Not async, so with no injector the exception is thrown at the call itself rather than
		/// when the returned task is awaited. A null task from the inner injector throws the same
		/// way.
		/// </summary>
		public Task<bool> PreparePublicUser(string serverAddress, string publicUserName)
		{
			return _viewInjector?.PreparePublicUser(serverAddress, publicUserName) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// The parentheses put the throw on the injector rather than on the bool result, which
		/// cannot be null. Only a missing injector throws here, and whatever bool the inner
		/// injector returns is passed back.
		/// </summary>
		public bool IsConnectedToServer(string serverAddress)
		{
			return (_viewInjector ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).IsConnectedToServer(serverAddress);
		}

		public Task<bool> TryConnectToServer(string serverAddress)
		{
			return _viewInjector?.TryConnectToServer(serverAddress) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IGridStrings CreateGridStrings()
		{
			return GetViewInjector()?.CreateGridStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IHomeViewStrings CreateHomeViewStrings()
		{
			return GetViewInjector()?.CreateHomeViewStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public Task ProcessWebLink(ExecutionWebLink executionWebLink)
		{
			return _viewInjector?.ProcessWebLink(executionWebLink) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// Like the other void members, this is a no-op before Set.
		/// </summary>
		public void CheckRegularAuthState()
		{
			_viewInjector?.CheckRegularAuthState();
		}

		public IHomeNavControllerStrings CreateHomeNavControllerStrings()
		{
			return GetViewInjector()?.CreateHomeNavControllerStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IUnsupportedControlStrings CreateUnsupportedStrings()
		{
			return GetViewInjector()?.CreateUnsupportedStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public ILinkServiceStrings CreateServiceStrings()
		{
			return GetViewInjector()?.CreateServiceStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IExecutionStrings CreateExecutionStrings()
		{
			return GetViewInjector()?.CreateExecutionStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IInboxStrings CreateInboxStrings()
		{
			return _viewInjector?.CreateInboxStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IDialogStrings CreateDialogStrings()
		{
			return _viewInjector?.CreateDialogStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IDatePickerStrings CreateDatePickerStrings()
		{
			return _viewInjector?.CreateDatePickerStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IOfflineViewStrings CreateOfflineStrings()
		{
			return _viewInjector?.CreateOfflineStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IDateTimeStrings CreateDateTimeStrings()
		{
			return _viewInjector?.CreateDateTimeStrings() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IEnvironmentInfoView<string> CreateEnvironmentViewModel()
		{
			return GetViewInjector()?.CreateEnvironmentViewModel() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IPreferences GetPreferences()
		{
			return GetViewInjector()?.GetPreferences() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IMaybe<ISignatureFullscreenPresenter> GetSignaturePresenter(SignatureInstanceId instanceId)
		{
			return GetViewInjector()?.GetSignaturePresenter(instanceId) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IWedgeScannerListener GetWedgeScannerListener()
		{
			return GetViewInjector()?.GetWedgeScannerListener() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public SoundService GetSoundService()
		{
			return GetViewInjector()?.GetSoundService() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IGridRowProvider CreateGridRowPerPageProvider()
		{
			return GetViewInjector()?.CreateGridRowPerPageProvider() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IUserStepExpandedProvider CreateUserStepExpandedProvider()
		{
			return GetViewInjector()?.CreateUserStepExpandedProvider() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public IWebLinkHandlingService CreateWebLinkHandlingService()
		{
			return _viewInjector?.CreateWebLinkHandlingService() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public bool HasSession()
		{
			return (_viewInjector ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).HasSession();
		}

		public bool HasContact()
		{
			return (_viewInjector ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).HasContact();
		}

		public Task<bool> TryRestoreSession(Guid sitting)
		{
			return _viewInjector?.TryRestoreSession(sitting) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// Passes all seven arguments through unchanged. The nullable values, the dictionary and
		/// the list are not checked here, so their handling rests with the inner injector.
		/// </summary>
		public Task ProcessStartPortalRequest(Guid? workflowId, Guid? inboxId, string? inboxTaskId, string? tableData, IDictionary<string, string> tableOperationParameters, string? proxyUrl, List<string> externals)
		{
			return _viewInjector?.ProcessStartPortalRequest(workflowId, inboxId, inboxTaskId, tableData, tableOperationParameters, proxyUrl, externals) ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		/// <summary>
		/// Before Set the token is dropped without being stored, so a token passed before the inner
		/// injector exists is not kept anywhere.
		/// </summary>
		public void SetInjectableToken(IMaybe<SharedOpenIdAuthenticationInfo> injectedToken)
		{
			_viewInjector?.SetInjectableToken(injectedToken);
		}

		public Task TryCancelJob()
		{
			return _viewInjector?.TryCancelJob() ?? throw new ProgrammerSanityException("View injector is not created or set yet...");
		}

		public bool HasCredentialsViewPerm()
		{
			return (_viewInjector ?? throw new ProgrammerSanityException("View injector is not created or set yet...")).HasCredentialsViewPerm();
		}

		#endregion
	}
}
