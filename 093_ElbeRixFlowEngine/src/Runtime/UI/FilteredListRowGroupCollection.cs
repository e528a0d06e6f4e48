using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.UI {
    /// <summary>
    /// Used to implement filtering on a <see cref="SelectableListRowCollection"/>.
    /// </summary>
    public class FilteredListRowGroupCollection : IEnumerable<KeyValuePair<int, ListRowGroup<SelectableListRow>>> {
        /// <summary>
        /// Keyed by group number, the index in the original collection, so enumeration runs in
        /// original order even after filtering drops groups.
        /// </summary>
        private readonly SortedDictionary<int, ListRowGroup<SelectableListRow>> _groups;
        private readonly SelectableListRowCollection _original;
        /// <summary>
        /// Maps group text to group number; duplicate texts make the constructor throw
        /// ArgumentException.
        /// </summary>
        private readonly Dictionary<string, int> _groupTextIndexes;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="filter"></param>
        /// <param name="original"></param>
        private FilteredListRowGroupCollection(IEnumerable<ListRowGroup<SelectableListRow>> groups, string filter, SelectableListRowCollection original) {
            Dictionary<string, int> indexes = new Dictionary<string, int>();
            SortedDictionary<int, ListRowGroup<SelectableListRow>> filtered = new SortedDictionary<int, ListRowGroup<SelectableListRow>>();
            foreach(var g in groups) {
                // Add throws on a repeated group number.
                filtered.Add(g.Group, g);
                indexes.Add(g.Text, g.Group);
            }
            _groups = filtered;
            _groupTextIndexes = indexes;
            _original = original;
            Filter = filter;
        }

        /// <summary>
        /// Gets the current filter string.
        /// </summary>
        public string Filter { get; }

        /// <summary>
        /// Static factory method to filter the groups a <see cref="SelectableListRowCollection"/>.
        /// </summary>
        /// <param name="rowCollection"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static FilteredListRowGroupCollection Create(SelectableListRowCollection rowCollection, string filter) {
            return Create(rowCollection.Groups, filter, rowCollection);
        }

        /// <summary>
        /// Static factory method to filter the groups a <see cref="SelectableListRowCollection"/>.
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="filter"></param>
        /// <param name="original"></param>
        /// <returns></returns>
        private static FilteredListRowGroupCollection Create(IReadOnlyList<ListRowGroup<SelectableListRow>> groups, string filter, SelectableListRowCollection original) {
            // A null, empty or whitespace filter keeps every group unchanged.
            if (string.IsNullOrWhiteSpace(filter)) {
                return new FilteredListRowGroupCollection(groups, filter, original);
            } else {
                return new FilteredListRowGroupCollection(CreateGroups(groups, filter), filter, original);
            }
        }

        /// <summary>
        /// Changes the current filter on this instance.
        /// </summary>
        /// <param name="newFilter"></param>
        /// <returns></returns>
        public FilteredListRowGroupCollection ChangeFilter(string newFilter) {
            // Narrowing shortcut: text extending the old filter, e.g. "ab" after "a", can only
            // match a subset of rows already shown, so it filters the current groups; any other
            // change restarts from the original groups. This assumes MatchesFilter is monotone
            // under extension.
            if (Filter != null && newFilter != null && newFilter.StartsWith(Filter)) {
                // The groups passed here keep their original group numbers, which CreateGroups
                // preserves.
                return Create(_groups.Select(p => p.Value).ToList(), newFilter, _original);
            } else {
                return Create(_original.Groups, newFilter, _original);
            }
        }

        /// <summary>
        /// Static factory method to filter list groups.
        /// </summary>
        /// <param name="originalGroups"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static IEnumerable<ListRowGroup<SelectableListRow>> CreateGroups(IReadOnlyList<ListRowGroup<SelectableListRow>> originalGroups, string filter) {
            // Each group keeps its own group number, so it matches the original index even when
            // originalGroups is an already filtered list.
            for (int i = 0; i < originalGroups.Count; i++) {
                // Filtered rows are materialised so the Any check and the new group do not
                // evaluate the filter twice.
                var rows = originalGroups[i].Rows.Where(r => r.MatchesFilter(filter)).ToArray();;
                // a group is only included if the filter matches any of its rows.
                if (rows.Any()) {
                    yield return new FilteredListRowGroup(originalGroups[i].Text, rows, originalGroups[i].Group);
                }
            }
        }

        /// <summary>
        /// Returns the filtered group with the given group number. Group
        /// number is the index of the group in the original collection.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ListRowGroup<SelectableListRow> this[int index] {
            get {
                // Returns null for groups removed by the filter or numbers out of range rather
                // than throwing.
                return _groups.TryGetValue(index, out var group) ? group : null;
            }
        }

        /// <summary>
        /// gets the original group by index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ListRowGroup<SelectableListRow> GetOriginalGroup(int index) {
            // Indexes the unfiltered groups, so it works for groups the filter hid.
            return _original.Groups[index];
        }

        /// <summary>
        /// Returns -1 when no current group has this text, including groups hidden by the filter.
        /// </summary>
        public int GetGroupIndex(string text) {
            if (_groupTextIndexes.TryGetValue(text, out var index)) {
                return index;
            } else {
                return -1;
            }
        }

        /// <summary>
        /// Gets all the filtered <see cref="SelectableListRow"/> instances in this collection.
        /// </summary>
        public IEnumerable<SelectableListRow> AllRows {
            get {
                // Lazy: rows are read at enumeration time, in group-number order.
                return _groups.SelectMany(g => g.Value.Rows);
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through this collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<int, ListRowGroup<SelectableListRow>>> GetEnumerator() {
            return _groups.GetEnumerator();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return _groups.GetEnumerator();
        }

        /// <summary>
        /// Returns the number of groups in this collection.
        /// </summary>
        public int Count {
            get {
                return _groups.Count;
            }
        }

        /// <summary>
        /// Returns whether the specified group is collapsed.
        /// </summary>
        public bool IsCollapsed(int group) {
            // Collapse state lives on the original collection, so it survives ChangeFilter, which
            // returns a new instance sharing the same original.
            return _original.IsCollapsed(group);
        }

        /// <summary>
        /// Changes the collapsed setting on a group.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="collapsed"></param>
        public void SetCollapsed(int group, bool collapsed) {
            _original.SetCollapsed(group, collapsed);
        }
    }
}
