using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// Adapts one grid to the header, which reads and writes view mode and search filter through
    /// the shared providers keyed by the grid identifier.
    /// </summary>
    internal class GridHeaderBridge : IGridHeaderQuerist, IGridHeaderMutator
    {
        private readonly string _gridIdentifier;
        private readonly bool _supportsScanning;
        private readonly string _title;

        /// <summary>
        /// Creates a bridge class between grid presenter and grid header.
        /// </summary>
        /// <param name="title">The title for the header.</param>
        /// <param name="viewModeProvider">provider for the view mode.</param>
        /// <param name="viewSearchProvider">provider for the search option.</param>
        /// <param name="gridIdentifier">the identifier of the grid.</param>
        /// <param name="viewModeChangeAction">Action to act on view mode change.</param>
        /// <param name="supportsScanning">Indicates if grid/record view supports scanning.</param>
        public GridHeaderBridge(String title,
            IGridViewModeProvider viewModeProvider,
            IGridViewSearchProvider viewSearchProvider,
            string gridIdentifier, Action<GridViewMode> viewModeChangeAction, bool supportsScanning)
        {
            _gridIdentifier = gridIdentifier;
            _title = title;
            _supportsScanning = supportsScanning;
            ViewSearchProvider = viewSearchProvider;
            ViewModeProvider = viewModeProvider;
            ViewModeChangeAction = viewModeChangeAction;
        }

        /// <summary>
        /// Provider for the view mode.
        /// </summary>
        private IGridViewModeProvider ViewModeProvider { get; }

        /// <summary>
        /// Action to act on view mode change.
        /// </summary>
        private Action<GridViewMode> ViewModeChangeAction { get; }

        /// <summary>
        /// Provider for the search option.
        /// </summary>
        private IGridViewSearchProvider ViewSearchProvider { get; }


        /// <summary>
        /// Stores the mode first, then notifies, so the action reading ViewMode() already sees the
        /// new value; the choice persists per grid identifier.
        /// </summary>
        public void SetViewMode(GridViewMode viewMode)
        {
            ViewModeProvider.Put(_gridIdentifier, viewMode);
            ViewModeChangeAction(viewMode);
        }

        /// <summary>
        /// Awaited so callers continue only after the filter, and the row-count based change
        /// action, have run.
        /// </summary>
        public async Task ChangeFilter(string text)
        {
            await ViewSearchProvider.ChangeFilter(text);
        }

        public String Title()
        {
            return _title;
        }

        public GridViewMode ViewMode()
        {
            return ViewModeProvider.Get(_gridIdentifier);
        }

        public string SearchFilter()
        {
            return ViewSearchProvider.SearchFilter();
        }

        public bool SupportsScanning()
        {
            return _supportsScanning;
        }
    }
}
