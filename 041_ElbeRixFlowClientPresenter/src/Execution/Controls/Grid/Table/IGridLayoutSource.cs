/*
 * Supplies the per-column size, text mode and alignment and the cell strings a layout needs,
 * addressing cells by integer row and column rather than by GridRowId.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public interface IGridLayoutSource
    {
        int NumberOfColumns();
        int NumberOfRows();
        ColumnSizeMode SizeMode(int column);
        ColumnTextMode TextMode(int column);
        string ValueOfCell(int row, int column);
        TextAlignment Alignment(int column);
    }
}
