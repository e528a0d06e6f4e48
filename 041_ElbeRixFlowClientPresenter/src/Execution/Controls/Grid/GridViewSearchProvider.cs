using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// Applies a search filter and reports the row count from before the change, so the caller can
    /// compare it with the new count.
    /// </summary>
    public class GridViewSearchProvider : IGridViewSearchProvider
    {
        private readonly IGridQuerist _querist;
        private readonly IGridMutator _mutator;
        private readonly Action<int> _searchFilterChangeAction;

        /// <summary>
        /// Creates a grid view search provider.
        /// </summary>
        /// <param name="querist">Querist for the search filter.</param>
        /// <param name="mutator">Mutator to mutate the search filter.</param>
        /// <param name="searchFilterChangeAction">Search filter change action.</param>
        public GridViewSearchProvider(IGridQuerist querist,
            IGridMutator mutator, Action<int> searchFilterChangeAction)
        {
            _querist = querist;
            _mutator = mutator;
            _searchFilterChangeAction = searchFilterChangeAction;
        }

        public string SearchFilter()
        {
            return _querist.SearchFilter();
        }

        public async Task ChangeFilter(string filter)
        {
            // Read before the await; afterwards NumberOfRows already reflects the new filter.
            var previousAmountOfRows = _querist.NumberOfRows();
            await _mutator.ChangeFilter(filter);
            // Called only when ChangeFilter completes without throwing.
            _searchFilterChangeAction(previousAmountOfRows);
        }
    }
}
