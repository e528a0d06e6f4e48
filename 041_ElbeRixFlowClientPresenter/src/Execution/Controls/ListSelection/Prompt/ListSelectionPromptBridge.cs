/*
 * Adapts the shared list querist and mutator to the prompt control's interfaces and adds a
 * searchable flag fixed at construction. A filter update records the visible row count before the
 * mutator runs and passes it to the supplied callback, which can then compare it with the count
 * after filtering.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    internal class ListSelectionPromptBridge : IListSelectionPromptQuerist, IListSelectionPromptMutator
    {
        private readonly IListSelectionMutator _mutator;
        private readonly bool _searchable;
        private readonly IListSelectionQuerist _querist;
        private readonly Action<int> _searchFilterChangeAction;

        public ListSelectionPromptBridge(IListSelectionQuerist querist, IListSelectionMutator mutator, bool searchable, Action<int> searchFilterChangeAction)
        {
            _mutator = mutator;
            _searchable = searchable;
            _searchFilterChangeAction = searchFilterChangeAction;
            _querist = querist;
        }

        public string Text() => _querist.Prompt();
        public bool Searchable() => _searchable;
        public string Filter() => _querist.SearchFilter();
        public void UpdateFilter(string value)
        {
            // This must be read before UpdateFilter; otherwise the callback would receive the
            // already filtered count.
            var previousAmountOfRows = _querist.CurrentVisibleAmountOfRows();
            _mutator.UpdateFilter(value);
            _searchFilterChangeAction(previousAmountOfRows);
        }

        public bool HasSelection() => _querist.HasSelection();

        public bool AllowMultiSelection() => _querist.AllowMultiSelection();
    }
}
