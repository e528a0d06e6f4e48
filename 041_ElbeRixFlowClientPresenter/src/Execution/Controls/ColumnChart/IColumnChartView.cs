/*
 * Receives the whole column chart configuration in one Initialize call; its parameter order
 * differs from the querist, with the title before the axis labels and the size last.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart
{
    public interface IColumnChartView
    {
        void Initialize(IMaybe<string> prompt, bool showLabels, bool showTooltip, List<SerieDataCollection> series,
            bool showLegends, IMaybe<string> title, IMaybe<string> xAxisLabel, IMaybe<string> yAxisLabel, ChartSize size);
    }
}
