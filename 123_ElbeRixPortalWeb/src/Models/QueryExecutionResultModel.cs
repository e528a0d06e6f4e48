/*
 * Result shape for a query run. It holds Total, the header columns, and rows that are either flat
 * in Rows or bucketed into Groups by field and value. The constructors create empty lists, so a
 * new instance has empty collections rather than null ones.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models
{
	public class RowViewModel : Dictionary<string, object>
	{
		/// <summary>
		/// Copies the given entries into a new dictionary, so later changes to the source do not
		/// affect this row.
		/// </summary>
		public RowViewModel(IDictionary<string, object> dictionaryToCopy)
			: base(dictionaryToCopy)
		{
		}
	}

	public class HeaderViewModel
	{
		public string ColumnCode { get; set; }
		public string ColumnDescription { get; set; }
	}

	public class AggregateViewModel
	{
	}

	public class GroupViewModel
	{
		public AggregateViewModel aggregates { get; set; }
		public string field { get; set; }
		public string value { get; set; }
		public List<RowViewModel> items { get; set; }

		public GroupViewModel()
		{
			aggregates=new AggregateViewModel();
			items = new List<RowViewModel>();
		}
	}

	public class QueryExecutionResultViewModel
	{
		public int Total { get; set; }
		public List<RowViewModel> Rows { get; set; }
		public List<HeaderViewModel> Header { get; set; }
		public List<GroupViewModel> Groups { get; set; }

		public QueryExecutionResultViewModel()
		{
			Rows=new List<RowViewModel>();
			Header = new List<HeaderViewModel>();
			Groups = new List<GroupViewModel>();
		}
	}
}
