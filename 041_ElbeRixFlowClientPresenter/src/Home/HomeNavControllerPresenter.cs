/*
 * Drives the home navigation screen through commands the view starts: setup, menu refresh,
 * deep-link polling, logout and starting workflows from links. Initialize and MenuOpen read login,
 * server, offline and theme data from the querist and hand it to the view through View.Post.
 * DeepLinkCheck registers this presenter with the deep-link service, which then calls Receive with
 * matching events. A run-workflow link first makes the view ask the user. An external-app result
 * link jumps back into the execution that launched the app. StartDeepLinkExecution starts the
 * linked workflow through the mutator and navigates to its job.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public class HomeNavControllerPresenter : PagePresenter<IHomeNavControllerView>, IHomeNavControllerPresenter, IDeepLinkReceiver
    {
        private readonly IHomeNavControllerQuerist _querist;
        private readonly IHomeNavControllerMutator<CommandResult> _mutator;
        private readonly IExternalScanner _externalScanner;
        private readonly IDeepLinkService _deepLinkService;
        private readonly IHomeNavControllerStrings _strings;
        private readonly IExternalStateService _externalStateService;
        private readonly ILogOutInvoker _logOutInvoker;

        public HomeNavControllerPresenter(
            IHomeNavControllerQuerist querist,
            IHomeNavControllerMutator<CommandResult> mutator,
            ILogOutInvoker logOutInvoker,
            IExternalScanner externalScanner,
            IDeepLinkService deepLinkService,
            IHomeNavControllerStrings strings,
            IExternalStateService externalStateService)
        {
            _querist = querist;
            _mutator = mutator;
            _logOutInvoker = logOutInvoker;
            _externalScanner = externalScanner;
            _deepLinkService = deepLinkService;
            _strings = strings;
            _externalStateService = externalStateService;

            // OnLogout is bound to the overload taking a dialog viewer, which only asks for
            // confirmation; the parameterless overload runs after Yes.
            OnLogout = new ActionStartableCommand<IDialogViewer>(Logout);
            OnInitialize = new ActionStartableCommand(Initialize);
            OnMenuOpen = new ActionStartableCommand(MenuOpen);
            OnDeeplinkCheck = new ActionStartableCommand(DeepLinkCheck);
            OnStartDeepLinkExecution = new UICommand<DeepLinkEvent>(StartDeepLinkExecution);
        }

        public IStartableCommand OnMenuOpen { get; }
        public IStartableCommand OnDeeplinkCheck { get; }
        public IUICommand<DeepLinkEvent> OnStartDeepLinkExecution { get; }
        public IStartableCommand<IDialogViewer> OnLogout { get; }
        public IStartableCommand OnInitialize { get; }

        private void Initialize()
        {
            View.Post(view =>
            {
                view.Initialize(
                    _querist.LoginName,
                    _querist.ServerName,
                    _querist.HasOfflineWorkflows(),
                    ColorCode.Parse(_querist.ThemeColorHexCodeForBanner()).Otherwise(ColorCode.White),
                    _externalScanner);
            });
        }

        private void DeepLinkCheck()
        {
            // Registers this presenter as the receiver for these three link types; events of these
            // types come back through Receive below.
            _deepLinkService.Receive(this, 
                DeepLinkType.AppLinkRunWorkflow, 
                DeepLinkType.ExternalAppResultSuccess,
                DeepLinkType.ExternalAppResultFailure);
        }

        private void MenuOpen()
        {
            View.Post(view =>
            {
                view.UpdateOfflineVisibility(_querist.HasOfflineWorkflows());
            });
        }

        private void Logout(IDialogViewer dialogViewer)
        {
            // Yes runs the parameterless Logout below; No runs an empty action, so declining just
            // closes the dialog.
            dialogViewer.ShowQuestionDialog(_strings.ConfirmLogout, _strings.AreYouSure, true, _strings.Yes, _strings.No,
                Logout,
                () => { }, true);
        }

        private void Logout()
        {
            // Logout is started first; clearing the deep-link service afterwards drops any links
            // still held there.
            _logOutInvoker.OnLogOut.Start();
            _deepLinkService.Clear();
        }

        private async Task StartDeepLinkExecution(DeepLinkEvent deepLinkEvent)
        {
            // A failed start is not reported to the user; the method simply ends without
            // navigating.
            var result = await _mutator.StartWorkflow(deepLinkEvent.WorkflowIdentity, deepLinkEvent.Parameters);

            if (result.IsSuccess())
            {
                // The job id is looked up after the start succeeds; if the querist returns none,
                // no navigation happens.
                _querist.JobIdOfStartedWorkflow(deepLinkEvent.WorkflowIdentity)
                    .IfSome(jobId =>
                    {
                        View.Post(view => view.TransitionToExecutionView(jobId));
                    });
            }
        }

        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent)
        {
            if (deepLinkEvent.Type == DeepLinkType.AppLinkRunWorkflow)
            {
                // The workflow is not started here; Handled is returned as soon as the question is
                // posted, before the user answers.
                View.Post(view => view.StartWorkflowFromDeepLinkQuestion(deepLinkEvent));
                return DeepLinkReceiverResult.Handled;
            }
            else if (deepLinkEvent.Type == DeepLinkType.ExternalAppResultSuccess ||
                     deepLinkEvent.Type == DeepLinkType.ExternalAppResultFailure)
            {
                // Navigation back into the execution needs both a stored execution id and a job
                // still running under it. When it is posted, control falls through to NotHandled
                // below. When either check fails, the event is reported Handled with nothing
                // shown.
                if (_externalStateService.TryGetExecutionId(out Guid executionId) && _querist.HasRunningJob(executionId))
                {
                    View.Post(view => view.TransitionToExecutionView(executionId));
                }
                else
                    return DeepLinkReceiverResult.Handled;
            }

            // Reached for any other link type and after posting the return to a running execution.
            return DeepLinkReceiverResult.NotHandled;
        }
    }
}
