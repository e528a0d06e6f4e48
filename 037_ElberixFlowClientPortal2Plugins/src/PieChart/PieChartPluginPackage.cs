/*
 * Registers the pie chart plugin type with no overrides, so all package behaviour comes from
 * PluginPackageBase.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;

namespace Elberix.Flow.Client.Portal2.Plugins.PieChart
{
    public class PieChartPluginPackage : PluginPackageBase<PieChartConfiguration>
    {
        public PieChartPluginPackage() : base(PluginTypeDto.PieChart)
        {
        }
    }
}
