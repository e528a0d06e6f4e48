/*
 * Builds a materialized view of a grid's visible rows after an optional row predicate, a
 * case-insensitive text filter and an optional column sort, and derives new views when any of
 * these settings change. Create always starts again from the grid's visible rows, while
 * ChangeSorting and ChangeFilter reuse the current row list where the new result can be derived
 * from it, by reversing, re-sorting or narrowing it. Each Change method returns a new instance
 * that shares the same grid. Append and Delete change both the grid and this instance's list in
 * place, so an appended row goes to the end whatever the filter or sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class QueriedGridRowCollection : IReadOnlyList<GridRow>
    {
        /// <summary>
        /// Source of the visible rows on every rebuild and the target of Append and Delete.
        /// </summary>
        private readonly GridItem _grid;
        /// <summary>
        /// Materialized snapshot of the query result; after construction only Append and Delete
        /// change it.
        /// </summary>
        private readonly IList<GridRow> _rows;
        /// <summary>
        /// Kept so that every derived view, including full rebuilds, applies the same predicate.
        /// </summary>
        private readonly IMaybe<Predicate<GridRow>> _externalFilter;

        private QueriedGridRowCollection(GridItem grid, List<GridRow> rows, string filter, IMaybe<GridSortingInfo> sorting, IMaybe<Predicate<GridRow>> externalFilter)
        {
            _grid = grid;
            _rows = rows;
            _externalFilter = externalFilter;
            Filter = filter;
            Sorting = sorting;
        }

        public string Filter { get; }

        public IMaybe<GridSortingInfo> Sorting { get; }

        private IMaybe<Guid> SortingColumn => Sorting.Select(s => s.ColumnId);

        private IMaybe<bool> SortingDescending => Sorting.Select(s => s.Descending);

        public int Count => _rows.Count;

        public GridRow this[int index] => _rows[index];

        public static QueriedGridRowCollection Create(GridItem grid)
        {
            return Create(grid, "", Actually.No<GridSortingInfo>(), Actually.No<Predicate<GridRow>>());
        }

        /// <summary>
        /// The steps run in a fixed order on a lazy sequence (predicate, then text filter, then
        /// sort), and ToList evaluates them once. A null filter becomes empty, and an empty filter
        /// skips text filtering.
        /// </summary>
        public static QueriedGridRowCollection Create(GridItem grid, string filter, IMaybe<GridSortingInfo> sorting, IMaybe<Predicate<GridRow>> externalFilter)
        {
            if (filter == null)
                filter = "";

            IEnumerable<GridRow> rows = grid.Rows.VisibleRows;
            if (externalFilter.TryGetValue(out var f))
                rows = ExternalFilterRows(rows, f);

            if (filter.Length > 0)
                rows = FilterRows(rows, filter);

            if (sorting.TryGetValue(out var sortInfo))
                rows = SortRows(grid, rows, sortInfo.ColumnId, sortInfo.Descending);

            return new QueriedGridRowCollection(grid, rows.ToList(), filter, sorting, externalFilter);
        }

        /// <summary>
        /// The new row is added at the end of this view without checking the filter or sort, so it
        /// stays visible until the view is rebuilt.
        /// </summary>
        public async Task<GridRow> Append(Guid rowId)
        {
            var row = await _grid.AppendRow(rowId);
            _rows.Add(row);
            return row;
        }

        public void Delete(Guid rowId)
        {
            _grid.DeleteRow(rowId);
            // Removes every entry with this id from the view's list.
            _rows.RemoveAll(r => r.Identifier == rowId);
        }

        /// <summary>
        /// Removes the sorting, so that the rows appear in the order of the grid's visible rows.
        /// </summary>
        public QueriedGridRowCollection RemoveSorting()
        {
            return ChangeSorting(Actually.No<GridSortingInfo>());
        }

        /// <summary>
        /// If the new sorting names the current column with a different direction, the current list
        /// is reversed rather than re-sorted; for example, column A ascending becomes A descending.
        /// Any other new sorting re-sorts the current rows, which already carry both filters. No
        /// sorting rebuilds from the grid, which restores visible-row order.
        /// </summary>
        public QueriedGridRowCollection ChangeSorting(IMaybe<GridSortingInfo> sorting)
        {
            // Reverse rows if only desc changed
            if (sorting
                    .Where(s => SortingColumn.ValueEquals(s.ColumnId))
                    .Select(s => !SortingDescending.ValueEquals(s.Descending))
                    .Otherwise(false))
            {
                return new QueriedGridRowCollection(_grid, _rows.Reverse().ToList(), Filter, sorting, _externalFilter);
            }

            return sorting.Match(
                s => new QueriedGridRowCollection(_grid, SortRows(_grid, _rows, s.ColumnId, s.Descending).ToList(), Filter, sorting, _externalFilter),
                () => Create(_grid, Filter, sorting, _externalFilter));
        }

        public QueriedGridRowCollection ChangeFilter(string newFilter)
        {
            if (newFilter == null)
                newFilter = "";

            // A longer filter that contains the old one can only match a subset of the current
            // rows, because text containing the new filter also contains the old one. For example,
            // "ab" to "abc" filters the current rows and keeps their sort order, while "abc" to
            // "ab" or an equal-length change rebuilds from the grid. With an empty old filter, any
            // non-empty filter takes the narrowing path.
            if (newFilter.Contains(Filter) && newFilter.Length != Filter.Length)
            {
                return new QueriedGridRowCollection(_grid, FilterRows(_rows, newFilter).ToList(), newFilter, Sorting, _externalFilter);
            }
            else
            {
                return Create(_grid, newFilter, Sorting, _externalFilter);
            }
        }

        public QueriedGridRowCollection ChangeExternalFilter(IMaybe<Predicate<GridRow>> externalFilter)
        {
            // Null is treated as no predicate; changing the predicate always rebuilds, because
            // rows excluded before may now match.
            if (externalFilter == null)
                externalFilter = Actually.No<Predicate<GridRow>>();

            return Create(_grid, Filter, Sorting, externalFilter);
        }

        private static IEnumerable<GridRow> ExternalFilterRows(IEnumerable<GridRow> rows, Predicate<GridRow> filter)
        {
            return rows.Where(row => filter(row));
        }

        private static IEnumerable<GridRow> FilterRows(IEnumerable<GridRow> rows, string filter)
        {
            return rows.Where(r => MatchesFilter(r, filter));
        }

        /// <summary>
        /// A row matches when any cell's display text, with null read as empty, contains the filter
        /// ignoring case; e.g. "ber" matches "Berlin".
        /// </summary>
        private static bool MatchesFilter(GridRow row, string filter)
        {
            return row.Cells.Any(c => (c.DisplayText ?? "").Contains(filter, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<GridRow> SortRows(GridItem grid, IEnumerable<GridRow> rows, Guid columnId, bool descending)
        {
            // The column supplies the ordering; OrderBy and OrderByDescending are stable, so rows
            // that compare equal keep their incoming order.
            var comparer = grid.Columns[columnId].CreateRowComparer();

            if (descending)
            {
                return rows.OrderByDescending(r => r, comparer);
            }
            else
            {
                return rows.OrderBy(r => r, comparer);
            }
        }

        public IEnumerator<GridRow> GetEnumerator() => _rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _rows.GetEnumerator();
    }
}
