/*
 * Read-only queries a record presenter draws on: row and instance identity, row colour, each
 * field's title, value and colour by integer index, and flags for selection, editing, accept on
 * select, scanning and multi-row selection.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record
{
    public interface IGridRecordQuerist
    {
        GridRowId Row();
        GridInstanceId InstanceId();
        IMaybe<ColorCode> RowColor();
        int NumberOfFields();
        string TitleOfField(int index);
        string ValueOfField(int index);
        IMaybe<ColorCode> ColorOfField(int index);
        bool IsSelectable();
        bool IsSelected();
        bool IsEditable();
        bool AcceptOnSelect();
        bool SupportsScanning();
        bool SupportsMultiRowSelection();
    }
}
