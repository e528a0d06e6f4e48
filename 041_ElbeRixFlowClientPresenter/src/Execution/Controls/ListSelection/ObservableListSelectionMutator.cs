/*
 * Wraps a list selection mutator so that every selection change is announced through the select
 * and deselect actions after the inner mutator has applied it. Filter and collapse calls pass
 * straight through without any notification. Scans may change several positions at once, so for
 * them the wrapper compares the selection before and after and announces only the differences.
 */
using System;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public class ObservableListSelectionMutator : IListSelectionMutator
    {
        private readonly IListSelectionMutator _inner;
        private readonly IListSelectionQuerist _querist;
        private readonly Action<ListSelectionPosition> _selectAction;
        private readonly Action<ListSelectionPosition> _deselectAction;

        public ObservableListSelectionMutator(IListSelectionMutator inner, IListSelectionQuerist querist, Action<ListSelectionPosition> selectAction, Action<ListSelectionPosition> deselectAction)
        {
            _inner = inner;
            _querist = querist;
            _selectAction = selectAction;
            _deselectAction = deselectAction;
        }

        public void UpdateFilter(string value) => _inner.UpdateFilter(value);

        public void Select(ListSelectionPosition position)
        {
            _inner.Select(position);
            _selectAction(position);
        }

        public void Deselect(ListSelectionPosition position)
        {
            _inner.Deselect(position);
            _deselectAction(position);
        }

        public void HandleScannedValue(string value, Action onMatch, Action onNoMatch, Action<string> onFilterList)
        {
            var matched = false;
            // Materialised with ToList so that the state before the scan is kept once the inner
            // mutator changes the selection.
            var positionsBefore = _querist.SelectedPositions().ToList();
            _inner.HandleScannedValue(value, onMatch: () => matched = true, onNoMatch, onFilterList);
            // Without a match nothing is announced and the caller's onMatch is not called. The
            // no-match and filter callbacks were handed to the inner mutator unchanged.
            if (matched)
            {
                var positionsAfter = _querist.SelectedPositions().ToList();


                // Example: a selection of {2, 5} before and {5, 7} after gives a deselect for 2
                // and a select for 7, while 5 gets no notification.
                foreach (var previouslySelected in positionsBefore.Where(p => !positionsAfter.Any(p2 => p2.Equals(p))))
                {
                    _deselectAction(previouslySelected);
                }
                foreach (var currentlySelected in positionsAfter.Where(p => !positionsBefore.Any(p2 => p2.Equals(p))))
                {
                    _selectAction(currentlySelected);
                }
                // The caller's onMatch runs last, so its work follows the selection notifications.
                onMatch();
            }
        }

        public void SetCategoryCollapsed(ListSelectionCategoryPosition category, bool collapsed) => _inner.SetCategoryCollapsed(category, collapsed);
    }
}
