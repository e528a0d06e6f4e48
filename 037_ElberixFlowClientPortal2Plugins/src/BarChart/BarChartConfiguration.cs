/*
 * Bar chart settings, adding no members to the shared chart configuration.
 */
using Elberix.Flow.Client.Portal2.Plugins.Chart;

namespace Elberix.Flow.Client.Portal2.Plugins.BarChart;

public class BarChartConfiguration : ChartConfiguration
{
}
