/*
 * Turns a grid record into one display cell per field, each backed by a
 * GridIndividualRecordCellPresenter sharing the row color, selectability, selected and editable
 * state. Selection toggles from any cell are mapped to the record presenter's select or deselect
 * command, and opening the row runs its open-row command. Selectedness updates from the record go
 * to the first cell only, the cell that carries the selection button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.IndividualizedRecord
{
    public class IndividualizingGridRecordView<TRecordCell> : IGridRecordView
    {
        private readonly Func<IGridIndividualRecordCellPresenter, TRecordCell> _createCell;
        private readonly IGridRecordPresenter _presenter;
        private List<TRecordCell> _cells = new List<TRecordCell>();
        private List<GridIndividualRecordCellPresenter> _cellPresenters;

        public IndividualizingGridRecordView(Func<IGridIndividualRecordCellPresenter, TRecordCell> createCell, IGridRecordPresenter presenter)
        {
            _cellPresenters = new List<GridIndividualRecordCellPresenter>();
            _createCell = createCell;
            _presenter = presenter;
        }

        public int TotalCellCount => _cells.Count;

        public void Initialize(IMaybe<ColorCode> rowColor, IReadOnlyList<(string, string, IMaybe<ColorCode>)> fields, bool isSelectable, bool isSelected, bool isEditable)
        {
            // Only the first field gets the button, and only when the record is selectable.
            // Example: three fields, selectable: button flags true, false, false.
            _cellPresenters = fields.Select((f, i) => new GridIndividualRecordCellPresenter(f.Item1, f.Item2, f.Item3, rowColor, isSelectable, isSelectable && i == 0, isSelected,isEditable, ChangeSelectedState, () => _presenter.OnOpenRow.Run())).ToList();
            _cells = _cellPresenters.Select(_createCell).ToList();
        }

        public void UpdateSelectedness(bool isSelected)
        {
            // With no fields there is no first presenter, so the update is dropped.
            _cellPresenters.FirstOrNone().IfSome(cellPresenter => cellPresenter.OnUpdateSelectedness.Start(isSelected));
        }

        /// <summary>
        /// Positions follow the field order given to Initialize; there are no header or selection
        /// positions here.
        /// </summary>
        public TRecordCell GetCell(int position) => _cells[position];

        private void ChangeSelectedState(bool selected)
        {
            // The flag from the cell chooses the command: true starts OnSelectRow, false starts
            // OnDeselectRow.
            if (selected) _presenter.OnSelectRow.Start();
            else _presenter.OnDeselectRow.Start();
        }
    }
}
