/*
 * Shows one grid row as a record, where each column of the grid becomes a field. Every call is
 * forwarded to the underlying grid querist together with the stored row id. Colour lookups pass
 * the Records view mode, so the querist can colour records differently from table rows.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// Grid adapter for the record view.
    /// </summary>
    public class GridRecordAdapter : IGridRecordQuerist
    {
        private readonly IGridQuerist _querist;
        private readonly Guid _rowId;

        public GridRecordAdapter(IGridQuerist querist, Guid rowId)
        {
            _querist = querist;
            _rowId = rowId;
        }

        public GridRowId Row()
        {
            // The stored Guid converts implicitly to GridRowId.
            return _rowId;
        }

        public IMaybe<Values.ColorCode> RowColor()
        {
            return _querist.ColorForRow(GridViewMode.Records, _rowId);
        }

        public int NumberOfFields()
        {
            return _querist.NumberOfColumns();
        }

        public string TitleOfField(int index)
        {
            return _querist.TitleOfColumn(index);
        }

        public string ValueOfField(int index)
        {
            // A field index is a column index, running from 0 up to NumberOfFields minus one.
            return _querist.DisplayValueOfCell(_rowId, index);
        }

        public IMaybe<Values.ColorCode> ColorOfField(int index)
        {
            return _querist.ColorForCell(GridViewMode.Records, _rowId, index);
        }

        public bool IsSelectable()
        {
            // Selectability is decided for the whole grid, not for this row alone.
            return _querist.SupportsRowSelection();
        }

        public bool IsSelected()
        {
            return _querist.IsRowSelected(_rowId);
        }

        public GridInstanceId InstanceId()
        {
            return _querist.InstanceIdentifier();
        }

        public bool IsEditable()
        {
            // Editability is the opposite of the grid-wide read-only flag, so every record of a
            // grid answers the same way.
            return !_querist.IsReadOnly();
        }

        public bool AcceptOnSelect()
        {
            return _querist.AcceptOnSelect();
        }

        public bool SupportsScanning()
        {
            return _querist.SupportsScanning();
        }

        public bool SupportsMultiRowSelection()
        {
            return _querist.SupportsMultiRowSelection();
        }
    }
}
