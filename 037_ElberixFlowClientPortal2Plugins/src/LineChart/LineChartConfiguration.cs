/*
 * Line chart settings type that declares no members beyond those of ChartConfiguration.
 */
using Elberix.Flow.Client.Portal2.Plugins.Chart;

namespace Elberix.Flow.Client.Portal2.Plugins.LineChart
{
    public class LineChartConfiguration : ChartConfiguration
    {
        public LineChartConfiguration()
        {

        }
    }
}
