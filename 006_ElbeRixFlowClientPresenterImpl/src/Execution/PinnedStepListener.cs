/*
 * Watches a job and reports pinned steps appearing and disappearing. When a pinned step is entered
 * whose identity is not yet among the job's own pinned trail entries, its id is recorded. A
 * PinnedStepBridge is then built from the constructor's settings and passed to the added callback.
 * On backtrack, the recorded ids among the backtracked steps are reported to the removed callback
 * and dropped from the record. Exits, finish and handover are ignored. The record lives only in
 * this listener.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class PinnedStepListener : IJobListener
    {
        private readonly ColorCode _buttonColorCode;
        private readonly Job _job;
        private readonly Action<IPinnedStepQuerist> _onPinnedStepAdded;
        private readonly Action<IEnumerable<PinnedStepId>> _onPinnedStepRemoved;
        private readonly Func<int, string> _indexThemeColorFunc;
        private readonly ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlPresenterFactory _controlPresenterFactory;
        private readonly IGridViewModeProvider _gridViewModeProvider;
        private readonly IExceptionCatcher _exceptionCatcher;
        /// <summary>
        /// Ids reported as added and not yet reported as removed.
        /// </summary>
        private readonly List<PinnedStepId> _addedPinnedSteps = new List<PinnedStepId>();

        public PinnedStepListener(
                Job job,
                Action<IPinnedStepQuerist> onPinnedStepAdded,
                Action<IEnumerable<PinnedStepId>> onPinnedStepRemoved,
                Func<int, string> indexThemeColorFunc,
                ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlPresenterFactory controlPresenterFactory,
                IGridViewModeProvider gridViewModeProvider,
                IExceptionCatcher exceptionCatcher,
                ColorCode buttonColorCode)
        {
            _buttonColorCode = buttonColorCode;
            _job = job;
            _onPinnedStepAdded = onPinnedStepAdded;
            _onPinnedStepRemoved = onPinnedStepRemoved;
            _indexThemeColorFunc = indexThemeColorFunc;
            _controlPresenterFactory = controlPresenterFactory;
            _gridViewModeProvider = gridViewModeProvider;
            _exceptionCatcher = exceptionCatcher;
        }

        /// <summary>
        /// Reports the added ids of the given steps and drops them from the list, so later
        /// backtracks do not report them again.
        /// </summary>
        public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances)
        {
            // Each backtracked step's Guid identity is cast to PinnedStepId, so non-pinned steps
            // are included but filtered out by the Contains check. Distinct reports an id once
            // even if it appears several times.
            var removed = stepInstances
                .Select(si => (PinnedStepId)si.Step.Identity)
                .Where(id => _addedPinnedSteps.Contains(id))
                .Distinct()
                .ToList();
            _addedPinnedSteps.RemoveAll(id => removed.Contains(id));
            // Called even when nothing matched, with an empty list.
            _onPinnedStepRemoved(removed);
        }

        public void OnEnteredStep(WorkflowStepInstance stepInstance)
        {
            // Only this job's own trail is checked, not parent jobs. A step already present there
            // as a pinned instance is not reported again.
            if (!stepInstance.IsPinned() || _job.GetLocalPinnedSteps().Any(ps => ps.Step.Identity == stepInstance.Step.Identity))
            {
                return;
            }
            // The id is recorded before the callback runs, so a later backtrack over this step
            // reports its removal.
            _addedPinnedSteps.Add(stepInstance.Step.Identity);
            var bridge = new PinnedStepBridge(
                stepInstance.AsPinned(),
                _job,
                _indexThemeColorFunc,
                _controlPresenterFactory,
                _gridViewModeProvider,
                _exceptionCatcher,
                _buttonColorCode);
            // The bridge receives the pinned instance only to read its colour, icon and identity;
            // it looks up the current instance again whenever controls are requested.
            _onPinnedStepAdded(bridge);
        }

        public void OnExitedStep(WorkflowStepInstance stepInstance)
        {
        }

        public void OnFinished(RecordTrinket resultOrNull, Guid nextWorkflowOrEmpty)
        {
        }

        public void OnHandover()
        {
        }
    }
}
