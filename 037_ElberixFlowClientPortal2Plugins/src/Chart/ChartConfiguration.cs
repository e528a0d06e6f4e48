/*
 * Settings shared by the bar and column chart configurations: the data series list, the category
 * column, and the tooltip and legend switches.
 */
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Chart;

public class ChartConfiguration : StandardDataSourceConfiguration
{
    public ChartConfiguration()
    {
        // A new configuration starts with an empty series list rather than null.
        DataSeriesConfiguration = new List<DataSerieConfiguration>();
    }

    public List<DataSerieConfiguration> DataSeriesConfiguration { get; set; }
    public string CategoryColumn { get; set; }
    public bool ShowTooltip { get; set; }
    public bool ShowLegend { get; set; }
}
