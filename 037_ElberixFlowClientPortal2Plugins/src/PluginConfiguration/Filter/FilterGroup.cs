/*
 * A named set of filters whose constructor sets an empty name and an empty list, so neither starts
 * null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Filter
{
    public class FilterGroup
    {
        public string Name { get; set; }
        public List<Filter> Filters { get; set; }

        public FilterGroup()
        {
            Name = string.Empty;
            Filters = new List<Filter>();
        }
    }
}
