/*
 * Adapts an editable text grid cell to the presenter's query and change interfaces; edits pass the
 * new string through the base bridge's synchronous ChangeValue.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GridTextCellBridge : CellBridge, IGridTextCellQuerist, IGridTextCellMutator
    {
        private readonly TextCell _cell;

        public GridTextCellBridge(TextCell cell, Func<Task> valueUpdateAction) : base(valueUpdateAction, new ExceptionCatcher(), cell)
        {
            _cell = cell;
        }

        public string Title()
        {
            // The title is taken from the cell's TextColumn, whereas the other bridges read
            // ColumnTitle on the cell.
            return _cell.TextColumn.Title;
        }

        public bool IsEditable()
        {
            return _cell.IsEditable;
        }

        public string Value()
        {
            return _cell.Value;
        }

        public void SetValue(string value)
        {
            ChangeValue(() => _cell.SetValue(value));
        }
    }
}
