/*
 * Maps a ColumnSizeMode to the integer size that IGridLayoutFactory.CreateLayout receives through
 * this lookup.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public interface IColumnSizeLookup
    {
        int SizeFor(ColumnSizeMode size);
    }
}
