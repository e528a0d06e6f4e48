/*
 * Groups selectable list rows under captions and filters them by text. A filtered collection keeps
 * its current groups, its filter and the unfiltered collection; filtering drops rows failing
 * MatchesFilter and discards groups left empty. A filter that extends the old one narrows the
 * current groups; any other filter starts again from the original groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	public class ListRowGroup<T> where T:ListRow
	{
		private T[] rows;

	    public ListRowGroup(string text, IEnumerable<T> rows)
		{
			Text = text;
			// ToArray copies the rows, so later changes to the source sequence do not reach the
			// group.
			this.rows = rows.ToArray();
		}

		public string Text { get; private set; }

		public IEnumerable<T> Rows => rows;
	}

	public class FilteredListRowGroup : ListRowGroup<SelectableListRow>
	{
		public FilteredListRowGroup(string text, IEnumerable<SelectableListRow> rows) : base(text, rows)
		{
		}
	}

	public class FilteredListRowGroupCollection : IEnumerable<ListRowGroup<SelectableListRow>>
	{
		private readonly ListRowGroup<SelectableListRow>[] groups;
		private readonly string filter;
		private readonly SelectableListRowCollection original;

		public static FilteredListRowGroupCollection Create(SelectableListRowCollection rowCollection, string filter)
		{
			return Create(rowCollection.Groups, filter, rowCollection);
		}

		private static FilteredListRowGroupCollection Create(IEnumerable<ListRowGroup<SelectableListRow>> groups, string filter, SelectableListRowCollection original)
		{
			// A null or whitespace filter keeps the groups as given, empty ones included, without
			// calling MatchesFilter.
			if (filter.IsNullOrWhiteSpace())
				return new FilteredListRowGroupCollection(groups, filter, original);

			return new FilteredListRowGroupCollection(CreateGroups(groups, filter), filter, original);
		}


		public FilteredListRowGroupCollection ChangeFilter(string newFilter)
		{
			// Changing "ab" to "abc" filters only the rows that matched "ab", which assumes a row
			// matching the longer text also matched the shorter; changing "abc" to "ab" refilters
			// original.Groups.
			if (newFilter.StartsWith(filter ?? string.Empty))
				return Create(groups, newFilter, original);

			return Create(original.Groups, newFilter, original);
		}

		private FilteredListRowGroupCollection(IEnumerable<ListRowGroup<SelectableListRow>> groups, string filter, SelectableListRowCollection original)
		{
		    // ToArray runs the lazy CreateGroups iterator once, so matching happens here rather
		    // than on every enumeration.
		    this.groups = groups.ToArray();
			this.filter = filter;
			this.original = original;
		}

		private static IEnumerable<ListRowGroup<SelectableListRow>> CreateGroups(
			IEnumerable<ListRowGroup<SelectableListRow>> originalGroups,
			string filter)
		{

			foreach (var group in originalGroups)
			{
				var rows = group.Rows.Where(r => r.MatchesFilter(filter)).ToArray();
				if (rows.Any())
					yield return new FilteredListRowGroup(group.Text, rows);
			}
		}

		public IEnumerable<SelectableListRow> AllRows => groups.SelectMany(g => g.Rows);
		public IEnumerator<ListRowGroup<SelectableListRow>> GetEnumerator()
		{
		    return groups.Cast<ListRowGroup<SelectableListRow>>().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
		    return groups.Cast<ListRowGroup<SelectableListRow>>().GetEnumerator();
		}
	}
}
