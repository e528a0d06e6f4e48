/*
 * Adapts a grid mutator to the table mutator interface. Each call is forwarded unchanged, except
 * that changing one row's selection also reports that row to a callback.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridMutatorTableAdapter : IGridTableMutator
    {
        private readonly IGridMutator _mutator;
        private readonly Action<GridRowId> _selectnessChangedAction;

        public GridMutatorTableAdapter(IGridMutator mutator, Action<GridRowId> selectnessChangedAction)
        {
            _mutator = mutator;
            _selectnessChangedAction = selectnessChangedAction;
        }

        public Task ChangeSorting(IMaybe<GridSorting> sorting)
        {
            return _mutator.ChangeSorting(sorting);
        }

        public Task ChangeFilter(string filter)
        {
            return _mutator.ChangeFilter(filter);
        }

        public void SetSelected(GridRowId rowId, bool selected)
        {
            // The callback runs after the mutator has applied the change, so it sees the new
            // state. It runs even when the requested state equals the current one.
            _mutator.SetSelected(rowId, selected);
            _selectnessChangedAction(rowId);
        }

        public Task AddRow(GridRowId rowId)
        {
            return _mutator.AddRow(rowId);
        }

        public void DeleteSelectedRows()
        {
            _mutator.DeleteSelectedRows();
        }

        /// <summary>
        /// The bulk selection methods and row deletion do not call the selection callback; only
        /// SetSelected does.
        /// </summary>
        public void SelectAllRows()
        {
            _mutator.SelectAllRows();
        }

        public void DeselectAllRows()
        {
            _mutator.DeselectAllRows();
        }
    }
}
