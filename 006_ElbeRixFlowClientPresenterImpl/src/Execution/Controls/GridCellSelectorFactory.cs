/*
 * Turns each engine grid cell into a cell selector by visiting it: editable text, numeric,
 * value-list and checkbox cells get a type-specific bridge, presenter and selector. A cell falls
 * back to a static display cell if it is read-only, sits in a non-editable row, or is computed.
 * The update action, refresh subscription and load mask given to the constructor are shared by
 * every selector this instance builds, and the row flag applies to every cell it visits.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    class GridCellSelectorFactory : IGridCellVisitor<IGridCellSelector>
    {
        private readonly Func<Task> _valueUpdateAction;
        private readonly ISubscribable _refreshValueSubscribable;
        private readonly ILoadMask _loadMask;
        private readonly bool _rowEditable;

        public GridCellSelectorFactory(Func<Task> valueUpdateAction, ISubscribable refreshValueSubscribable, ILoadMask loadMask, bool rowEditable)
        {
            _valueUpdateAction = valueUpdateAction;
            _refreshValueSubscribable = refreshValueSubscribable;
            _loadMask = loadMask;
            _rowEditable = rowEditable;
        }

        public IGridCellSelector Visit(TextCell cell)
        {
            // Text cells are checked through IsEditable and the other editable kinds through
            // IsReadOnly; in both cases a false row flag forces the static cell.
            if (!cell.IsEditable || !_rowEditable)
            {
                return CreateReadOnlyCell(cell);
            }

            // The bridge is passed twice because it serves as both the querist and the mutator of
            // the presenter.
            var bridge = new GridTextCellBridge(cell, _valueUpdateAction);
            return new GridTextCellSelector(new GridTextCellPresenter(bridge, bridge));
        }

        public IGridCellSelector Visit(NumericCell cell)
        {
            if (cell.IsReadOnly || !_rowEditable)
            {
                return CreateReadOnlyCell(cell);
            }

            var bridge = new GridNumericCellBridge(cell, _valueUpdateAction);
            return new GridNumericCellSelector(new GridNumericCellPresenter(bridge, bridge));
        }
        
        public IGridCellSelector Visit(ValueListCell cell)
        {
            if (cell.IsReadOnly || !_rowEditable)
            {
                return CreateReadOnlyCell(cell);
            }

            var bridge = new GridValueListCellBridge(cell, _valueUpdateAction);
            // Only the value-list presenter receives the refresh subscription as well as the load
            // mask; the checkbox presenter gets just the load mask.
            return new GridValueListCellSelector(new GridValueListCellPresenter(bridge, bridge, _refreshValueSubscribable, _loadMask));
        }

        public IGridCellSelector Visit(CheckboxCell cell)
        {
            if (cell.IsReadOnly || !_rowEditable)
            {
                return CreateReadOnlyCell(cell);
            }

            var bridge = new GridCheckboxCellBridge(cell, _valueUpdateAction);
            return new GridCheckboxCellSelector(new GridCheckboxCellPresenter(bridge, bridge, _loadMask));
        }

        public IGridCellSelector Visit(ComputedCell cell)
        {
            // Computed cells never become editable, whatever the row flag says.
            return CreateReadOnlyCell(cell);
        }

        private IGridCellSelector CreateReadOnlyCell(GridCell cell)
        {
            // The text delegate runs on each read, so it follows the cell's current DisplayText;
            // each pipe becomes a line break, so "a|b" shows as two lines.
            return new GridStaticCellSelector(new GridStaticCellPresenter(new GridStaticCellBridge(cell, cell.ColumnTitle, () => cell.DisplayText.Replace("|", Environment.NewLine), _valueUpdateAction), _refreshValueSubscribable));
        }
    }
}
