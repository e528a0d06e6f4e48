using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Authentication;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic;
using ElbeRix.Flow.Client.Presenter.Impl.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Composition
{
    /// <summary>
    /// The login, execution and offline screens' presenters, joined like the other screens: errors
    /// go through the dialog viewer, the execution's controls hand their full-screen presenters to
    /// the lookups the dialogs read.
    /// </summary>
    public partial class ViewInjector
    {
        private ErrorDispatcher CreateLoginErrorDispatcher() =>
            new(new NullConsequenceHandler<ThiefConsequence>(),
                new ErrorMessageConsequenceHandler(_dialogViewer),
                new NullConsequenceHandler<LoggedOutConsequence>(),
                new NullConsequenceHandler<AuthChallengeConsequence>());

        private ErrorDispatcher CreateSessionErrorDispatcher() =>
            new(new ThiefConsequenceHandler(_thiefViewer),
                new ErrorMessageConsequenceHandler(_dialogViewer),
                new LoggedOutConsequenceHandler(_dialogViewer, _logOutInvoker.OnLogOut),
                new LogOutAuthChallengeHandler(_dialogViewer, _logOutInvoker.OnLogOut, AuthChallengeError));

        /// <summary>
        /// The login bridge is kept per server address, so the credentials screen that follows
        /// finds the same one.
        /// </summary>
        public ILoginViewPresenter CreateLoginViewPresenter()
        {
            var server = GetCurrentServerContactOrFail();
            var bridge = _currentLoginViewBridge.Get(server.FlowClient.ServerAddress, _ => CreateLoginViewBridge(server));
            return new LoginViewPresenter(
                bridge,
                new DispatchingLoginViewMutator(new ResourceCleanUpLoginViewMutator(bridge, CleanUpAtLogin), CreateLoginErrorDispatcher()),
                _userIdMemory,
                _deepLinkService,
                _oidcLoginHandler,
                new LoginStrings(GetCurrentTranslations()),
                _externalScanner,
                new Receiver<AuthChallengeConsequence>(),
                _requestCredentialService,
                _authenticationContainer.Clear,
                new UIThreadRunner(),
                _browserCallbackHandler,
                _loggingOutState,
                _appConfigurationService);
        }

        public IOfflineViewPresenter CreateOfflineViewPresenter()
        {
            var session = GetCurrentRuntimeSessionOrFail();
            var bridge = new OfflineViewBridge(
                session.GetQueueCopy,
                () => session.Suitcases.ToList(),
                CreateExceptionCatcher(),
                () => session.FlowSession.Translations.LanguageCode,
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
                new UIThreadRunner(),
                new TransactionStrings(session.FlowSession.Translations));
        }

        /// <summary>
        /// The execution started last (see SetExecutionStartInfo) of the current session.
        /// </summary>
        public async ValueTask<IExecutionViewPresenter> CreateExecutionViewPresenter()
        {
            var session = GetCurrentRuntimeSessionOrFail();
            var startInfo = _startedExecutionState.Get()
                .Otherwise(() => throw new ProgrammerSanityException("No execution was started."));
            var translations = session.FlowSession.Translations;
            var errors = CreateSessionErrorDispatcher();
            var gridShowAll = new Receiver<GridInstanceId>();
            var gridOpenRow = new Receiver<GridInstanceId, GridRowId>();
            var listOpen = new Receiver<ListSelectionInstanceId>();
            var signatureOpen = new Receiver<SignatureInstanceId>();
            var cameraAnnotation = new Receiver<CameraInstanceId>();
            var galleryAnnotation = new Receiver<Guid, FileExtensionType>();
            var subworkflow = new Receiver<Guid>();
            var errandList = new Receiver<Guid>();
            var controls = CreateControlPresenterFactory(
                errors,
                translations,
                (id, presenter, querist) =>
                {
                    _gridPresenter.Put(id, new GridContainer(presenter, querist).ToSome());
                    gridShowAll.Publish(id);
                },
                (id, row, presenter) =>
                {
                    _gridDetailPresenter.Put(row, presenter.ToSome());
                    gridOpenRow.Publish(id, row);
                },
                (id, presenter) =>
                {
                    _listFullscreenPresenter.Put(id, presenter.ToSome());
                    listOpen.Publish(id);
                },
                (id, presenter) =>
                {
                    _signatureFullscreenPresenter.Put(id, presenter.ToSome());
                    signatureOpen.Publish(id);
                },
                (id, querist, mutator, publisher) =>
                {
                    var bridge = new AnnotationCameraBridge(querist, mutator);
                    _cameraAnnotationPresenter.Put(id, new AnnotationPresenter(bridge, bridge, publisher));
                    cameraAnnotation.Publish(id);
                },
                (id, querist, mutator, type) =>
                {
                    var bridge = new AnnotationFileGalleryFileBridge(querist, mutator);
                    _galleryFileAnnotationPresenter.Put(id, new AnnotationPresenter(bridge, bridge, new Receiver()));
                    galleryAnnotation.Publish(id, type);
                },
                subworkflow.Publish,
                (id, presenter) =>
                {
                    _subTaskErrandListPresenters[id] = presenter;
                    errandList.Publish(id);
                });
            var saver = new ExecutionRuntimeSessionSaver(_applicationStateContainer, session);
            var bluetooth = new NullBluetoothService();
            var bridge = new ExecutionBridge(
                session,
                saver,
                await session.GetActiveJob(startInfo.ExecutionId),
                controls,
                _gridViewModeProvider,
                CreateExceptionCatcher(),
                _ => _startedExecutionState.Reset(),
                ColorCode.White,
                startInfo,
                _bleIntention,
                CreateErrorFeedbackService(),
                _triggerContainer,
                new WebAutoFocusControlHandler(_preferences),
                _scannerIntention,
                _walkLoggerService);
            var pinned = _pinnedStepMemories.TryGetValue(startInfo.ExecutionId, out var memory)
                ? memory
                : _pinnedStepMemories[startInfo.ExecutionId] = new PinnedStepMemory();
            return new ExecutionViewPresenter(
                bridge,
                new DispatchingExecutionMutator(bridge, errors),
                new UIThreadRunner(),
                new ExecutionStrings(translations),
                new UserStepStrings(translations),
                new JoinStepStrings(translations),
                gridShowAll,
                gridOpenRow,
                listOpen,
                signatureOpen,
                cameraAnnotation,
                galleryAnnotation,
                subworkflow,
                errandList,
                saver,
                pinned,
                _executionAbortReceiver,
                CreateErrorFeedbackService(),
                CreateErrorFeedbackService(),
                _externalAppHandlingService,
                _deepLinkService,
                _preferences,
                bluetooth,
                new Receiver(),
                _reloadRequestState,
                new AuthenticationService(_onlinenessProvider, _exceptionCaughtLogger, _applicationStateContainer,
                    _applicationStateContainer, new List<ClientAuthenticationDefinition>(), _authenticationHandler, _browserCallbackHandler),
                _dialogViewer,
                ControlMode,
                _userLoggedInState.UserType,
                _executeOnlyState.RunMode,
                GetWedgeScannerListener(),
                new CameraScannerService());
        }
    }
}
