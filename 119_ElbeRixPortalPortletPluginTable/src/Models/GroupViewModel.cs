/*
 * One group of result rows with its field and value, mapped from GroupDto by PluginMappings. The
 * constructor sets aggregates and items, so neither starts null.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class GroupViewModel
    {
        public GroupViewModel()
        {
            aggregates = new AggregateViewModel();
            items = new List<RowViewModel>();
        }

        public AggregateViewModel aggregates { get; set; }

        public string field { get; set; }

        public string value { get; set; }

        public List<RowViewModel> items { get; set; }
    }
}
