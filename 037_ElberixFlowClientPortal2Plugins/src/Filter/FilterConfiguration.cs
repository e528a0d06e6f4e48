/*
 * Settings for the filter widget: its filter groups plus layout, description and clear behaviour,
 * with defaults filled in by the constructor.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Filter;

namespace Elberix.Flow.Client.Portal2.Plugins.Filter
{
    public class FilterConfiguration : PluginConfigurationBase
    {
        public string Order { get; set; }
        public bool ShouldFilterAfterClear { get; set; }
        public List<FilterGroup> Groups { get; set; }

        public string Description { get; set; }

        public bool ShowDescription { get; set; }

        public FilterConfiguration()
        {
            // An empty list rather than null lets the filter package loop over the groups of a new
            // configuration.
            Groups = new List<FilterGroup>();
            Order = "horizontally";
            ShowDescription = false;
            ShouldFilterAfterClear = false;
        }
    }
}
