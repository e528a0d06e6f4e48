using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// Factory interface to create a layout for a grid.
    /// </summary>
    public interface IGridLayoutFactory
    {
        /// <summary>
        /// totalWidth is the width available to the columns; sizeLookup supplies the minimum width
        /// per size mode.
        /// </summary>
        ValueTask<GridTableLayout> CreateLayout(ITextMeasurer headerMeasurer, 
            ITextMeasurer bodyMeasurer, int totalWidth, IColumnSizeLookup sizeLookup);
    }
}
