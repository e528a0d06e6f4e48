/*
 * Binds a ColumnChartView: the presenter goes to the base and is kept, the layout is
 * control_column_chart, and Bind passes the presenter to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ColumnChart;

public class ColumnChartViewBinder : ControlBinder<ColumnChartView>
{
    private readonly IColumnChartPresenter _presenter;

    public ColumnChartViewBinder(IColumnChartPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_column_chart;

    protected override void Bind(ColumnChartView view) => view.Inject(_presenter);
}
