/*
 * Adapts a numeric grid cell to the presenter's query and change interfaces, with title, value and
 * editability read from the cell on each call.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GridNumericCellBridge : CellBridge, IGridNumericCellQuerist, IGridNumericCellMutator
    {
        private readonly NumericCell _cell;

        public GridNumericCellBridge(NumericCell cell, Func<Task> valueUpdateAction) : base(valueUpdateAction, new ExceptionCatcher(), cell)
        {
            _cell = cell;
        }

        public string Title()
        {
            return _cell.ColumnTitle;
        }

        /// <summary>
        /// A null value is returned as is, and SetValue hands null to the cell unchanged.
        /// </summary>
        public decimal? Value()
        {
            return _cell.Value;
        }

        public bool IsEditable()
        {
            return _cell.IsEditable;
        }

        /// <summary>
        /// The change goes through the base bridge's synchronous ChangeValue, not the awaited
        /// variant that the checkbox and value-list bridges use.
        /// </summary>
        public void SetValue(decimal? value)
        {
            ChangeValue(() => _cell.SetValue(value));
        }
    }
}
