using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// Turns a scanned value into a row selection change and republishes only the rows whose
    /// selection actually changed, so views redraw just those rows.
    /// </summary>
    public class GridGroupScannerHandler
    {
        private readonly IGridQuerist _querist;
        private readonly IGridMutator _mutator;
        private readonly IFeedbackService _feedbackService;
        private readonly IGridViewModeProvider _viewModeProvider;
        private readonly IControlCompletedListener _controlCompletedListener;

        /// <summary>
        /// Creates a scanner handler.
        /// </summary>
        /// <param name="querist">Querist for querying the table.</param>
        /// <param name="mutator">Mutator for mutating the table.</param>
        /// <param name="feedbackService">Feedback service for error messages.</param>
        /// <param name="viewModeProvider">Provider for the view mode.</param>
        /// <param name="controlCompletedListener">Listener to listen when control is completed..</param>
        public GridGroupScannerHandler(IGridQuerist querist,
            IGridMutator mutator,
            IFeedbackService feedbackService,
            IGridViewModeProvider viewModeProvider,
            IControlCompletedListener controlCompletedListener)
        {
            _querist = querist;
            _mutator = mutator;
            _feedbackService = feedbackService;
            _viewModeProvider = viewModeProvider;
            _controlCompletedListener = controlCompletedListener;
        }

        /// <summary>
        /// Called when something got scanned.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="value">The scanned value.</param>
        /// <param name="onPreMatchAction">Action to perform just before match.</param>
        /// <param name="tableStateChangePublisher">Publisher for table changes.</param>
        /// <param name="recordStateChangePublishers">Publishers for record changes.</param>
        /// <param name="setCurrentPosition">Call back to set the current position.</param>
        public void HandleScanned(IControlPresenter sender, String value,
            Action onPreMatchAction,
            IPublisher<IMaybe<GridRowId>> tableStateChangePublisher,
            Dictionary<GridRowId, Receiver> recordStateChangePublishers,
            Action<IMaybe<GridRowId>> setCurrentPosition)
        {
            // Snapshot taken before the mutator runs; ToList forces it now, otherwise the lazy
            // sequence would be read after the selection changed and the diff would be empty.
            var positionsBefore = _querist.SelectedRows().ToList();
            _mutator.HandleScannedValue(value, () =>
            {
                // Runs just before the change notifications and the position change.
                onPreMatchAction();

                // Runs only when the mutator reports a match; a failed scan goes to the feedback
                // service and leaves selection and position untouched.
                OnMatched(positionsBefore, tableStateChangePublisher, recordStateChangePublishers,
                    setCurrentPosition);

                // Completing the control is the last step so listeners see the new selection and
                // the already published row states.
                if (_querist.AcceptOnSelect())
                {
                    _controlCompletedListener.ControlCompleted(sender);
                }
            }, _feedbackService.Notify);
        }

        /// <summary>
        /// Diffs the selection before and after a scan, notifies the active view of every changed
        /// row, and moves the current position in single selection mode.
        /// </summary>
        private void OnMatched(List<GridRowId> previousSelected,
            IPublisher<IMaybe<GridRowId>> tableStateChangePublisher,
            Dictionary<GridRowId, Receiver> recordStateChangePublishers,
            Action<IMaybe<GridRowId>> setCurrentPosition)
        {
            var positionsAfter = _querist.SelectedRows().ToList();

            // Both sequences are lazy and are enumerated once per ForEach below; positionsAfter is
            // a materialised list, so repeated evaluation gives the same result.
            var removedPositions = previousSelected
                .Where(p => !positionsAfter.Any(p2 => p2.Equals(p)));
            var added = positionsAfter
                .Where(p => !previousSelected.Any(p2 => p2.Equals(p)));

            // First newly selected row, or none when the scan only deselected or changed nothing.
            var currentPos = added.FirstOrNone();
            // The mode is read from the stored preference on each call, so a switch made through
            // the header takes effect on the next scan.
            if (_viewModeProvider.Get(_querist.Identifier().ToString()) == GridViewMode.Records)
            {
                // Rows without a record receiver are skipped silently, since only records
                // currently shown have one.
                removedPositions.ForEach(p => recordStateChangePublishers.GetOrNone(p)
                    .IfSome(r => r.Publish()));
                added.ForEach(p => recordStateChangePublishers.GetOrNone(p)
                    .IfSome(r => r.Publish()));
            }
            else if (_viewModeProvider.Get(_querist.Identifier().ToString()) == GridViewMode.Table)
            {
                // Table view takes a single publisher; each changed row id is sent on its own.
                removedPositions.ForEach(p => tableStateChangePublisher.Publish(p.ToSome()));
                added.ForEach(p => tableStateChangePublisher.Publish(p.ToSome()));
            }

            // With multi selection the current position is left as is, because one scan may add
            // several rows.
            if (!_querist.SupportsMultiRowSelection())
            {
                setCurrentPosition(currentPos);
            }
        }
    }
}
