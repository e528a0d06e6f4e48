/*
 * Reads a column chart's configuration: prompt, title and axis labels as IMaybe strings, flags for
 * labels, tooltip and legends, the list of series and the ChartSize.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart
{
    public interface IColumnChartQuerist
    {
        IMaybe<string> Prompt();
        bool ShowLabels();
        bool ShowTooltip();
        List<SerieDataCollection> Series();
        ChartSize Size();
        bool ShowLegends();
        IMaybe<string> XAxisLabel();
        IMaybe<string> YAxisLabel();
        IMaybe<string> Title();
    }
}
