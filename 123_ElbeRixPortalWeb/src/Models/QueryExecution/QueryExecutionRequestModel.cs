/*
 * Request shape for running a query. It names the query and connector, sets a page with StartIndex
 * and PageSize, and can add grouping, sorting, a row filter and a list of search predicates.
 * Search predicates nest through their own Predicates list, with a Logic value on each node, so a
 * condition tree of any depth can be sent.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models.QueryExecution
{
	public class GroupPredicateModel
	{
		public string Code { get; set; }
		public string Order { get; set; }
	}

	public class SearchPredicateModel
	{
		public string Key { get; set; }
		public string Value { get; set; }
		public string Operator { get; set; }
		public string Editor { get; set; }

		public string Logic { get; set; }

		public List<SearchPredicateModel> Predicates { get; set; }

		public SearchPredicateModel()
		{
			Predicates=new List<SearchPredicateModel>();
		}
	}

	public class SortPredicateModel
	{
		public string Code { get; set; }
		public string Order { get; set; }
	}

	public class QueryExecutionRequestModel
	{
		public Guid QueryId { get; set; }
		public string Query { get; set; }
		public int ConnectorId { get; set; }
		public int StartIndex { get; set; }
		public int PageSize { get; set; }
		public GroupPredicateModel Group { get; set; }
		public List<SearchPredicateModel> Search { get; set; }
		public SortPredicateModel Sort { get; set; }
		public Dictionary<string, string> RowFilter { get; set; }

		/// <summary>
		/// Search starts as an empty list, so a new instance never has it null. Group, Sort and
		/// RowFilter stay null until they are set.
		/// </summary>
		public QueryExecutionRequestModel()
		{
			Search=new List<SearchPredicateModel>();
		}
	}
}
