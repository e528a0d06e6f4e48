/*
 * Declares the bar chart plugin package, typed on BarChartConfiguration; it only passes the string
 * "BarChart" to PluginPackageBase.
 */
using Elberix.Flow.Client.Portal2.Plugins.BarChart;
using Elberix.Flow.Client.Portal2.Plugins.Html;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;


namespace Elberix.Flow.Client.Portal2.Plugins.BarChart
{
    public class BarChartPluginsPackage : PluginPackageBase<BarChartConfiguration>
    {
        public BarChartPluginsPackage() : base("BarChart")
        {
        }
    }
}
