/*
 * Dispatches to the column chart branch of an IControlMapper visitor, passing the wrapped
 * presenter to mapper.ColumnChart.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart
{
    public class ColumnChartSelector : IControlSelector
    {
        private readonly IColumnChartPresenter _presenter;

        public ColumnChartSelector(IColumnChartPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.ColumnChart(_presenter);
    }
}
