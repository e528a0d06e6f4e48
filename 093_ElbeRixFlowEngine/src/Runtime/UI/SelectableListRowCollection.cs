/*
 * Holds the rows of a selectable list together with their grouping, which rows are selected,
 * whether several may be selected at once, and which groups are collapsed. Rows refer back to this
 * object as their ISelectableListRowContainer, so a row's IsSelected reads SelectedIndices here.
 * After the bool constructor, WithRows must set rows and groups before Count, the indexer or
 * enumeration are used, because rows is null until then. The restoring constructors push this
 * object onto the PackingContext before unpacking rows, which is how each row finds its container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class SelectableListRowCollection :
        ISelectableListRowContainer, IEnumerable<SelectableListRow>, ICanBePacked, ITypeConvertable
    {
        SelectableListRow[] rows;
        IReadOnlyList<ListRowGroup<SelectableListRow>> groups;

        /// <summary>
        /// Indices of collapsed groups; this set lives only in memory, because Pack writes the
        /// rows, the selection and the multiselect flag but not this set.
        /// </summary>
        private readonly HashSet<int> _collapsedGroups = new HashSet<int>();

        public SelectableListRowCollection(bool multiselect)
        {
            SelectedIndices = new HashSet<int>();
            this.multiselect = multiselect;
        }

        public SelectableListRowCollection WithRows(IEnumerable<SelectableListRow> newRows)
        {
            rows = newRows.ToArray();
            // Groups are rebuilt from the new rows on every call, so they never describe an older
            // row set.
            groups = CreateGroups(rows).ToList();
            return this;
        }


        public bool IsCollapsed(int group)
        {
            return _collapsedGroups.Contains(@group);
        }

        public void SetCollapsed(int group, bool collapsed)
        {
            if (collapsed)
            {
                _collapsedGroups.Add(group);
            }
            else
            {
                _collapsedGroups.Remove(group);
            }
        }
        public IReadOnlyList<ListRowGroup<SelectableListRow>> Groups
        {
            get { return groups; }
        }


        public HashSet<int> SelectedIndices { get; set; }

        public bool Multiselect { get { return multiselect; } }

        public IEnumerable<SelectableListRow> SelectedRows
        {
            get { return SelectedIndices.Select(i => rows[i]); }
            set
            {
                // Stores row indices rather than rows; the getter maps them back through rows, so
                // each index must lie within the array.
                SelectedIndices = new HashSet<int>(value.Select(r => r.RowIndex));
            }
        }

        public int FirstSelectedRowIndex
        {
            get
            {
                if (!SelectedIndices.Any()) return -1;
                return SelectedIndices.First();

            }
            set
            {
                SelectedIndices.Clear();
                // A negative value clears the selection; -1 is also what the getter returns when
                // nothing is selected.
                if (value >= 0) SelectedIndices.Add(value);
            }
        }

        public SelectableListRow FirstSelectedRow
        {
            get { return SelectedRows.FirstOrDefault(); }
            set
            {
                // Replaces any selection with this one row, even when multiselect is on.
                SelectedIndices.Clear();
                SelectedIndices.Add(value.RowIndex);
            }
        }

        public SelectableListRow this[int index]
        {
            get { return rows[index]; }
        }

        public int Count
        {
            get { return rows.Length; }
        }

        private IEnumerable<ListRowGroup<SelectableListRow>> CreateGroups(IEnumerable<SelectableListRow> rows)
        {
            return ListRowHelper.CreateGroups(rows);
        }

        public bool IsListRowSelected(int index)
        {
            return SelectedIndices.Contains(index);
        }

        public void SetListRowSelected(int index, bool value)
        {
            // Example: single-select with {2} and setting 5 to true clears to {} and then adds 5,
            // giving {5}; with multiselect the result is {2, 5}. Setting an index to false only
            // removes that index and never clears the others.
            if (value && !multiselect) SelectedIndices.Clear();
            if (!value && SelectedIndices.Contains(index)) SelectedIndices.Remove(index);
            else if (value && !SelectedIndices.Contains(index)) SelectedIndices.Add(index);
        }

        public IEnumerator<SelectableListRow> GetEnumerator()
        {
            return rows.AsEnumerable().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return rows.GetEnumerator();
        }


        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSelectableListRowCollection()
            {
                Rows = Packer.PackMany(rows, packingContext),
                SelectedIndices = new List<int>(SelectedIndices),
                Multiselect = multiselect
            };
        }

        private readonly bool multiselect;

        public SelectableListRowCollection(PackedSelectableListRowCollection packed, PackingContext packingContext)
        {
            // Pushed first, so each SelectableListRow constructor below gets this collection from
            // context.Peek.
            packingContext.Push<ISelectableListRowContainer>(this);
            SelectedIndices = new HashSet<int>(packed.SelectedIndices.Thing);

            multiselect = packed.Multiselect;
            rows = Unpacker.UnpackMany<SelectableListRow>(packed.Rows, packingContext).ToArray();
            groups = CreateGroups(rows).ToList();
        }

        internal SelectableListRowCollection(SelectableListRowCollectionContainer container,PackingContext context)
        {
              context.Push<ISelectableListRowContainer>(this);
            SelectedIndices = new HashSet<int>(container.SelectedIndices);

            multiselect = container.Multiselect;
            rows = container.RowContainers.Select(c => new SelectableListRow(c,context)).ToArray();
            groups = CreateGroups(rows).ToList();
        }
    }
}
