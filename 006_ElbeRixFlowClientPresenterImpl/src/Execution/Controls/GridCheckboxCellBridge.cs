/*
 * Adapts a checkbox grid cell to the presenter's query and change interfaces, reading title, state
 * and editability straight from the cell.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GridCheckboxCellBridge : CellBridge, IGridCheckboxCellQuerist, IGridCheckboxCellMutator
    {
        private readonly CheckboxCell _cell;

        public GridCheckboxCellBridge(CheckboxCell cell, Func<Task> valueUpdateAction) : base(valueUpdateAction, new ExceptionCatcher(), cell)
        {
            _cell = cell;
        }

        public string Title()
        {
            return _cell.ColumnTitle;
        }

        public bool IsChecked()
        {
            return _cell.Value;
        }
        
        public bool IsEditable()
        {
            return _cell.IsEditable;
        }

        /// <summary>
        /// Unlike the text and numeric bridges, the change goes through the base bridge's awaited
        /// AsyncChangeValue, so callers can wait for it to finish.
        /// </summary>
        public async Task SetChecked(bool value)
        {
            await AsyncChangeValue(() => _cell.SetValue(value));
        }
    }
}
