/*
 * Column chart settings, adding no members to the shared chart configuration.
 */
using Elberix.Flow.Client.Portal2.Plugins.Chart;

namespace Elberix.Flow.Client.Portal2.Plugins.ColumnChart;

public class ColumnChartConfiguration : ChartConfiguration
{

}
