/*
 * Read-only chart control: Initialize passes the querist's prompt, labels, tooltip, series,
 * legends, title, axis labels and size to the view in one call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart
{
    public class ColumnChartPresenter : ControlPresenter<IColumnChartView>, IColumnChartPresenter
    {
        private readonly IColumnChartQuerist _querist;

        public ColumnChartPresenter(IColumnChartQuerist querist)
        {
            _querist = querist;
        }

        /// <summary>
        /// Settings are read once here, and there is no command or mutator, so later querist
        /// changes are not pushed to the view.
        /// </summary>
        public override void Initialize(IColumnChartView view) =>
            view.Initialize(_querist.Prompt(), 
                            _querist.ShowLabels(), 
                            _querist.ShowTooltip(), 
                            _querist.Series(), 
                            _querist.ShowLegends(),
                            _querist.Title(),
                            _querist.XAxisLabel(),
                            _querist.YAxisLabel(),
                            _querist.Size());
    }
}
