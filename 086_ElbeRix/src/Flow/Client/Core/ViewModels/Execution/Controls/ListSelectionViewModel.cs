/*
 * Backs a list step control that the user picks one or several rows from, optionally narrowed by a
 * search term. Rows from all groups are treated as one flat sequence, and every index here is a
 * position in that sequence. Selection is held in each row's IsSelected flag, and SelectedIndex,
 * SelectedIndices and SelectedRows are all read from or written to those flags. Output turns the
 * selection into the rows' GlobalIndex values under the model's target key.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class ListSelectionViewModel : SelectableControlViewModelBase
    {
        private readonly string target;
        private int selectedIndex;
        private bool scanComplete;
        private string searchterm;

        public ListSelectionViewModel(ListSelection model)
        {
            this.target = model.Target;
            this.Prompt = model.Prompt.Replace("|", Environment.NewLine);
            // Each row is copied into a new object with a fresh Guid. SetRowSelectedStatus uses
            // that Guid to find a filtered row in the full list.
            this.Groups = model.Groups.Select(x => new ListSelection.ListSelectionGroup 
            {
                Text = x.Text,
                Rows = x.Rows.Select(r => new ListSelection.ListSelectionRow
                {
                    LargeText = r.LargeText.Replace ("|", Environment.NewLine),
                    SmallText = r.SmallText.Replace ("|", Environment.NewLine), 
                    ItemStyle = r.ItemStyle, 
                    GroupText = r.GroupText,
                    Guid = Guid.NewGuid(),
                    GlobalIndex = r.GlobalIndex
                }).ToList()
            }).ToList();
            // Example: model indices [2,5] first set SelectedIndex 2, which selects only row 2.
            // The assignment below then selects rows 2 and 5. With [-1], nothing is marked here.
            // An empty list gives SelectedIndex -1, then assigns the empty list, which clears
            // every row.
            this.SelectedIndex = model.SelectedIndices.DefaultIfEmpty (-1).First();
            this.AutoShow = model.AutoShow;
            this.MultiSelect = model.MultiSelect;
            if (!model.SelectedIndices.Contains (-1))
            {
                this.SelectedIndices = model.SelectedIndices;
            }
            searchterm = string.Empty;
        }


        public string Prompt { get; private set; }
        public bool AutoShow { get; private set; }
        public bool MultiSelect { get; private set; }
        /// <summary>
        /// Auto-stepping applies only to single selection.
        /// </summary>
        public override bool AutoStep { get { return this.AutoShow && !this.MultiSelect; } }

        public List<ListSelection.ListSelectionGroup> Groups { get; private set; }
        public IEnumerable<ListSelection.ListSelectionRow> Rows { get { return this.Groups.SelectMany(x => x.Rows); } }

        public int SelectedIndex
        {
            get 
            {
                return this.selectedIndex;
            }
            set
            {
                this.selectedIndex = value;
                // -1 leaves the row flags untouched; any other value makes that row the only
                // selected one.
                if (value != -1)
                {
                    this.SelectedIndices = new List<int> { value };
                }
                this.RaisePropertyChanged(() => this.SelectedIndex);
                this.RaisePropertyChanged(() => this.SelectedRow);
                this.RaisePropertyChanged(() => this.IsComplete);
            }
        }

        public ListSelection.ListSelectionRow SelectedRow
        {
            get
            {
                if (this.SelectedIndex < 0)
                {
                    return null;
                }
                // ElementAt throws when the index is past the last flattened row.
                return this.Rows.ElementAt (this.SelectedIndex);
            }
            set
            {
                // A row not in Rows, including null, gives IndexOf -1, so SelectedIndex clears but
                // the row flags stay as they are.
                this.SelectedIndex = this.Rows.ToList().IndexOf (value);
            }
        }

        public IEnumerable<ListSelection.ListSelectionRow> SelectedRows
        {
            get
            {
                return this.Rows.Where (row => row.IsSelected);
            }
        }

        public SelectedRowSource SelectedRowSource
        {
            get
            {
                // SelectedRows is a deferred query, so the wrapper reflects the selection at the
                // time its Rows are enumerated.
                return new SelectedRowSource (this.SelectedRows);
            }
        }

        public List<int> SelectedIndices
        {
            get
            {
                // Pairs each flattened row with its position and keeps the positions of selected
                // rows, e.g. selected rows 1 and 4 give [1, 4].
                return this.Rows.Select ((item, index) => new
                {
                    item,
                    index
                })
                .Where (list => list.item.IsSelected)
                .Select (item => item.index).ToList();
            }
            set
            {
                // All flags are cleared first, so the new list replaces the selection instead of
                // adding to it. An index out of range makes ElementAt throw.
                this.Rows.ToList().ForEach (x => x.IsSelected = false);
                value.ForEach (i => this.Rows.ElementAt (i).IsSelected = true);
                this.RaisePropertyChanged(() => this.SelectedIndices);
                this.RaisePropertyChanged(() => this.SelectedRows);
                this.RaisePropertyChanged(() => this.CollapsedMultiListText);
            }
        }


        public string CollapsedMultiListText
        {
            get
            {
                return string.Join (", ", this.SelectedRows.Select (x => x.LargeText));
            }
        }

        public bool ScanComplete
        {
            get
            {
                return this.scanComplete;
            }
            set
            {
                this.scanComplete = value;
                this.RaisePropertyChanged (() => this.ScanComplete);
            }
        }

        /// <summary>
        /// A multi-select list counts as complete even with nothing chosen; a single-select list
        /// needs a row.
        /// </summary>
        public override bool IsComplete { get { return this.MultiSelect || this.SelectedIndex != -1; } }

        public override KeyValuePair<string, Trinket> Output
        {
            get
            {
                if (!this.MultiSelect)
                {
                    // Single mode writes the selected row's GlobalIndex in invariant culture, or
                    // "-1" when nothing is selected.
                    return new KeyValuePair<string, Trinket> (this.target, new StringTrinket (this.SelectedRow == null ? "-1" : this.SelectedRow.GlobalIndex.ToString(CultureInfo.InvariantCulture)));
                }
                // Multi mode joins the GlobalIndex values, e.g. selected rows with GlobalIndex 4
                // and 9 give "4,9".
                return new KeyValuePair<string, Trinket> (this.target, new StringTrinket (string.Join (",", this.SelectedRows.Select (r => r.GlobalIndex))));
            }
        }

        public void SetRowSelectedStatus (int globalIndex, bool selected)
        {
            // The index counts rows in FilteredGroups under the current search term, not in Rows.
            // Example: a filter leaving rows X and Y makes index 1 mean Y, which is then found in
            // Rows by its Guid. Single throws unless exactly one row matches.
            var rows = this.FilteredGroups.SelectMany (x => x.Rows);
            var matchingRow = rows.ElementAt (globalIndex);
            this.Rows.Single(row => row.Guid == matchingRow.Guid).IsSelected = selected;
            this.RaisePropertyChanged(() => this.SelectedIndices);
            this.RaisePropertyChanged(() => this.SelectedRows);
            this.RaisePropertyChanged (() => this.CollapsedMultiListText);
        }

        public void ResetFilter()
        {
            searchterm = string.Empty;
        }

        public List<ListSelection.ListSelectionGroup> FilteredGroups
        {
            get
            {
                if (string.IsNullOrWhiteSpace(searchterm))
                    return Groups.ToList();
                // Case-insensitive substring match on LargeText or SmallText. Groups without a
                // match are dropped, and matching groups are rebuilt with only their matching
                // rows. The rows themselves are the same objects, so their selection flags are
                // shared with Rows.
                return Groups.Where(g => g.Rows.Any(r => r.LargeText.ToLower().Contains(SearchTerm.ToLower()) || r.SmallText.ToLower().Contains(SearchTerm.ToLower()))).Select(g => new ListSelection.ListSelectionGroup(){Text=g.Text, 
                    Rows=g.Rows.Where(r => r.LargeText.ToLower().Contains(SearchTerm.ToLower()) || r.SmallText.ToLower().Contains(SearchTerm.ToLower())).ToList()}).ToList();
            }
        }

        public string SearchTerm
        {
            get { return searchterm; }
            set 
            { 
                searchterm = value;
                // Only FilteredGroups is re-announced, because the selection is unaffected by
                // filtering.
                RaisePropertyChanged (() => FilteredGroups);
            }

        }
    }

    /// <summary>
    /// Holds a sequence of rows in a Rows property that can be reassigned.
    /// </summary>
    public class SelectedRowSource
    {
        public SelectedRowSource (IEnumerable<ListSelection.ListSelectionRow> rows)
        {
            this.Rows = rows;
        }

        public IEnumerable<ListSelection.ListSelectionRow> Rows { get; set; }
    }

}
