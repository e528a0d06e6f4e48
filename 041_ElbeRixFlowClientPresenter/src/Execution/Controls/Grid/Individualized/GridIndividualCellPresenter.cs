/*
 * Presents one cell of a grid row. Initialize fills the view from the row's value, cell color, row
 * color and text mode at this column index, and a click on the cell goes through OnCellSelected.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
    internal class GridIndividualCellPresenter : ControlPresenter
        <IGridIndividualCellView>, IGridIndividualCellPresenter {
        readonly GridTableRow _row;
        readonly int _columnIndex;
        readonly IGridRowModifier _gridRowModifier;
        readonly Action<GridTableRow> _toggleSelection;
        readonly bool _isSelectable;

        public GridIndividualCellPresenter(GridTableRow row,
                                      int columnIndex,
                                      IGridRowModifier gridRowModifier,
                                      Action<GridTableRow> toggleSelection,
                                      bool isSelectable) {
            _row = row;
            _columnIndex = columnIndex;
            _gridRowModifier = gridRowModifier;
            _toggleSelection = toggleSelection;
            _isSelectable = isSelectable;

            OnCellSelected = new ActionStartableCommand(CellSelected);
        }

        public IStartableCommand OnCellSelected { get; }

        /// <summary>
        /// The click is always reported to the row modifier by row id first. The selection toggle
        /// runs afterwards, and only when the cell was built as selectable, so a non-selectable
        /// cell still reports clicks.
        /// </summary>
        void CellSelected() {
            _gridRowModifier.CellClicked(_row.RowId);
            if (_isSelectable) {
                _toggleSelection(_row);
            }
        }

        public override void Initialize(IGridIndividualCellView view) {
            view.Initialize(_row.Value(_columnIndex), _row.ColorOfCell(_columnIndex), _row.Color(), _row.TextModeForColumn(_columnIndex));
        }
    }
}
