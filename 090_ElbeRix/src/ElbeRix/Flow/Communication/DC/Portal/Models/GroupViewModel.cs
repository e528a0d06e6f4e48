/*
 * One group of result rows: the grouped field and its value, the rows in the group, and their
 * aggregates. The constructor creates both items and aggregates empty.
 */
using ElbeRix.Portal.PortletPlugin.Table.Models;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class GroupViewModel
    {
        public AggregateViewModel aggregates { get; set; }
        public string field { get; set; }
        public string value { get; set; }
        public List<RowViewModel> items { get; set; }
        public GroupViewModel()
        {
            items = new List<RowViewModel>();
            aggregates = new AggregateViewModel();
        }
    }
}
