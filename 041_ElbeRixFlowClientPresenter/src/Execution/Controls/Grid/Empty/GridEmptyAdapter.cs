/*
 * Exposes to the empty-grid presenter only the grid queries and the row creation it needs,
 * forwarding each call unchanged.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    internal class GridEmptyAdapter
        : IGridEmptyQuerist
        , IGridEmptyMutator
    {
        private readonly IGridQuerist _querist;
        private readonly IGridMutator _mutator;

        public GridEmptyAdapter(IGridQuerist querist, IGridMutator mutator)
        {
            _querist = querist;
            _mutator = mutator;
        }

        /// <summary>
        /// Awaits the grid mutator, so a caller continues only after the row is added.
        /// </summary>
        public async Task AddRow(GridRowId rowId) => await _mutator.AddRow(rowId);
        public GridInstanceId InstanceId() => _querist.InstanceIdentifier();
        public bool AllowAdd() => _querist.AllowAdd();
        public GridRowId NewRowId() => _querist.NewRowId();
    }
}
