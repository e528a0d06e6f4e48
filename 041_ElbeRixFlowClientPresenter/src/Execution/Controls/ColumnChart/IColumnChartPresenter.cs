/*
 * Column chart presenter contract; adds nothing to the general control presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;

public interface IColumnChartPresenter : IControlPresenter<IColumnChartView>
{

}
