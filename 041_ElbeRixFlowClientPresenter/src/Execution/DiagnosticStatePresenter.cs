/*
 * Drives the diagnostic step of a workflow. Initialization posts the querist's current event and
 * its go-back-with-consequences flag to the view. Moving back first asks the querist for steps
 * that cannot be undone. With none it goes back at once; otherwise it shows a yes/no question that
 * names those steps and goes back only on yes. The forward and next delegates are wrapped as
 * actions unchanged.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class DiagnosticStatePresenter : WorkflowStepPresenter<IDiagnosticView>, IDiagnosticStatePresenter
    {
        private readonly IDiagnosticStateQuerist _querist;

        private readonly IDialogViewer _dialogViewer;
        private readonly Func<Task> _goBack;
        private readonly IDiagnosticStateStrings _diagnosticStateStrings;

        public IPresenterAction OnInitialize { get; }
        public IPresenterAction OnRefresh { get; }
        /// <summary>
        /// Each read of this interface property wraps OnRefresh.Start in a new command object.
        /// </summary>
        IStartableCommand IWorkflowStepPresenter.OnRefresh => new ActionStartableCommand(OnRefresh.Start);
        public IPresenterAction OnMoveBack { get; }
        public IPresenterAction OnMoveForward { get; }
        public IPresenterAction OnMoveNext { get; }

        public DiagnosticStatePresenter
        (
            IDiagnosticStateQuerist querist,
            IDialogViewer dialogViewer,
            Func<Task> goBack,
            Func<Task> moveForward,
            Func<Task> moveNext,
            IDiagnosticStateStrings diagnosticStateStrings,
            IUIThreadRunner uiThreadRunner,
            PresenterActionFactory presenterActionFactory
        ) : base(uiThreadRunner, presenterActionFactory)
        {
            _dialogViewer = dialogViewer;
            _goBack = goBack;
            _diagnosticStateStrings = diagnosticStateStrings;

            _querist = querist;

            OnInitialize = CreateAction(Initialize);
            OnMoveBack = CreateAction(MoveBack);
            OnRefresh = CreateAction(Fun.Nop);
            OnMoveForward = CreateAction(moveForward);
            OnMoveNext = CreateAction(moveNext);
        }

        private void Initialize()
        {
            View.Post(v => v.Initialize(_querist.Event(), _querist.CanGoBackWithConsequences()));
        }

        private async Task MoveBack()
        {
            // Materialized once so the emptiness check, Count and indexing all use the same
            // snapshot.
            var irreversibleStepsOnBack = _querist.GetIrreversibleStepsOnBack().ToList();
            if(!irreversibleStepsOnBack.Any())
            {
                await _goBack();
                return;
            }

            // A single step is named directly; for several, the last one is named along with a
            // count of the rest, e.g. three steps give the third step's name and 2.
            _dialogViewer.ShowQuestionDialog(

                _diagnosticStateStrings.GoBackQuestionText,
                irreversibleStepsOnBack.Count == 1 ? CreateSingleStepMessage(irreversibleStepsOnBack[0])
                                                   : CreateMultipleStepMessage(irreversibleStepsOnBack[^1], irreversibleStepsOnBack.Count),
                true,
                _diagnosticStateStrings.YesText,
                _diagnosticStateStrings.NoText,

                yesAction: async ()
                    => await _goBack(),

                noAction:()
                => { }
            );   
        }


        /// <summary>
        /// Trims and strips newline characters so a multi-line step name fits into the single-line
        /// message.
        /// </summary>
        private string CreateSingleStepMessage(string stepName)
            => string.Format(_diagnosticStateStrings.SingleStepHasAlreadyBeenCompletedText, stepName.Trim().Replace("\n", string.Empty)); 

        /// <summary>
        /// Format argument {0} is the step name and {1} the number of other steps.
        /// </summary>
        private string CreateMultipleStepMessage(string stepName, int nbrOfSteps)
        => string.Format(_diagnosticStateStrings.MultipleStepHasAlreadyBeenCompletedText, stepName.Trim().Replace("\n", string.Empty), nbrOfSteps - 1);
    }
}
