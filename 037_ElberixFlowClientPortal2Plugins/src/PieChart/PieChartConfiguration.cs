/*
 * Pie chart settings on top of the standard data source. They add the names of the columns for
 * names, values and descriptions, plus tooltip and legend switches. The switches start false and
 * the column names null.
 */
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PieChart
{
    public class PieChartConfiguration : StandardDataSourceConfiguration
    {
        public string NameColumn { get; set; }
        public string ValueColumn { get; set; }
        public string DescriptionColumn { get; set; }
        public bool Tooltip { get; set; }
        public bool Legend { get; set; }

        public PieChartConfiguration()
        {
            // Repeats the base constructor's assignment; the column list ends up empty either way.
            ColumnsConfiguration = new List<ColumnConfiguration>();
        }
    }
}
