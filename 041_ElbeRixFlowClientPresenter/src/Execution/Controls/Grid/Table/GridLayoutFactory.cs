/*
 * Builds a table layout from the layout source given at construction. It passes the caller's
 * measurers, total width and size lookup on to GridTableLayout.Calculate.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    internal class GridLayoutFactory : IGridLayoutFactory
    {
        private readonly IGridLayoutSource _source;

        public GridLayoutFactory(IGridLayoutSource source)
        {
            _source = source;
        }
        
        public ValueTask<GridTableLayout> CreateLayout(ITextMeasurer headerMeasurer, 
            ITextMeasurer bodyMeasurer, int totalWidth, IColumnSizeLookup sizeLookup)
        {
            // The 0.8f argument is fixed for every layout this factory creates.
            return GridTableLayout.Calculate(headerMeasurer, bodyMeasurer, _source, totalWidth, 0.8f, sizeLookup);
        }
    }
}
