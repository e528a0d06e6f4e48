/*
 * Describes one row group by field and value, with its rows and aggregates; the constructor
 * creates both so neither starts null.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.PortletPlugin.Table.Models;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class GroupViewModel
	{
		public AggregateViewModel aggregates { get; set; }
		public String field { get; set; }
		public String value { get; set; }
		public List<RowViewModel> items { get; set; }

		public GroupViewModel()
		{
			items = new List<RowViewModel>();
			aggregates = new AggregateViewModel();
		}
	}
}
