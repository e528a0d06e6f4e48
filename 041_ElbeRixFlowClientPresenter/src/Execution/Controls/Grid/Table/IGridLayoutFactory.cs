/*
 * Builds a GridTableLayout asynchronously from separate header and body text measurers, a total
 * width and a column size lookup.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public interface IGridLayoutFactory
    {
        ValueTask<GridTableLayout> CreateLayout(ITextMeasurer headerMeasurer, ITextMeasurer bodyMeasurer, int totalWidth, IColumnSizeLookup sizeLookup);
    }
}
