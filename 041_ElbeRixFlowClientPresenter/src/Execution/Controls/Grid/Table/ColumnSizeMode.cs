/*
 * Three named column widths; IColumnSizeLookup.SizeFor maps each to an integer size.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public enum ColumnSizeMode
    {
        Small,
        Medium,
        Large
    }
}
