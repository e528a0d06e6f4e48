/*
 * Visual planning settings on top of the standard data source: tooltip setup, drop and
 * double-click workflows, and icon and colour rules. With no constructor, all five start null,
 * unlike the map's equivalents.
 */
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class VisualPlanningConfiguration : StandardDataSourceConfiguration
    {
        public TooltipConfiguration TooltipConfiguration { get; set; }

        public Workflow DropTask { get; set; }

        public Workflow DoubleClickTask { get; set; }

        public List<IconRule> IconRules { get; set; }

        public List<ColorRule> TaskColorRules { get; set; }
    }
}
