/*
 * Feeds an Android ExpandableListView from a list of selection groups, each holding rows with a
 * large text, a small text, a style and a selected flag. The full list given to the constructor is
 * kept, and every position-based callback reads from a separate filtered copy instead. FilterGroup
 * replaces that copy and calls NotifyDataSetChanged so the list asks for counts and views again.
 * When a filter leaves nothing, one placeholder group with one "No matches" row is shown, and
 * IsChildSelectable stops that row from being picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using static ElbeRix.Flow.Common.Step.Controls.ListSelection;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.AndroidClient.UserInteractionItems
{
    class ListSelectionViewListAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// The unfiltered list as passed in; only GetGroupView reads it, to count groups when
        /// deciding whether to hide a blank header.
        /// </summary>
        private readonly List<ListSelectionGroup> groups;
        /// <summary>
        /// Starts as a copy of groups, so replacing it in FilterGroup never changes the original
        /// list; the list view reads every position from here.
        /// </summary>
        private List<ListSelectionGroup> filteredGroups;
        private Context context;
        private bool multiSelect;

        private const string NoMatches = "No matches";

        public ListSelectionViewListAdapter(List<ListSelectionGroup> groups, Context context, bool multiSelect)
        {
            this.groups = groups;
            this.filteredGroups = new List<ListSelectionGroup>(this.groups);
            this.context = context;
            this.multiSelect = multiSelect;
        }

        #region implemented abstract members of BaseExpandableListAdapter

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The string "groupPosition/childPosition" is turned into a Java object, so group 2,
            // row 5 gives "2/5".
            return (groupPosition + "/" + childPosition);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Ids restart at zero in each group, so two groups can both have a child with id 0;
            // HasStableIds returns false.
            return childPosition;
        }

        // this is where we draw each individual item in the list
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // build all components in C#
            var linearHolderAll = new LinearLayout(parent.Context);
            // convertView is never reused here; each call builds a new row: a left column for the
            // check mark, then a vertical holder with the bold large text above the small text.
            linearHolderAll.Orientation = Orientation.Horizontal;

            var linearHolderText = new LinearLayout(parent.Context);
            linearHolderText.Orientation = Orientation.Vertical;
            linearHolderText.SetPadding(8, 8, 8, 8);

            var bigText = new TextView(parent.Context);
            bigText.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);
            bigText.SetTextColor(Color.Black);

            var smallText = new TextView(parent.Context);
            smallText.SetTextColor(Color.Black);

            var leftColumn = new TextView(parent.Context);
            leftColumn.SetTextColor(Color.White);
            leftColumn.SetTextSize(Android.Util.ComplexUnitType.Dip, 16);
            leftColumn.SetPadding(4, 0, 4, 0);
            leftColumn.LayoutParameters = new LinearLayout.LayoutParams(
                LinearLayout.LayoutParams.WrapContent,
                LinearLayout.LayoutParams.MatchParent);

            linearHolderText.AddView(bigText);
            linearHolderText.AddView(smallText);

            linearHolderAll.AddView(leftColumn);
            linearHolderAll.AddView(linearHolderText);

            // The row data is read from the filtered list, so positions match what
            // GetChildrenCount reported.
            var listSelectionRow = filteredGroups[groupPosition].Rows[childPosition];

            // These lookups depend on the AddView order above: child 0 is the left column and
            // child 1 is the text holder, whose children 0 and 1 are the large and small texts.
            // Changing that order breaks these casts.
            var linearHolderText2 = linearHolderAll.GetChildAt(1) as LinearLayout;
            var bigText2 = linearHolderText2.GetChildAt(0) as TextView;
            var smallText2 = linearHolderText2.GetChildAt(1) as TextView;
            var leftColumn2 = linearHolderAll.GetChildAt(0) as TextView;

            StyleHelper.StyleRow(listSelectionRow.ItemStyle, linearHolderAll, leftColumn2);

            bigText2.Text = listSelectionRow.LargeText;
            smallText2.Text = listSelectionRow.SmallText;

            if (listSelectionRow.IsSelected)
            {
                // The HTML entity turns into a check mark character, shown only on selected rows;
                // unselected rows get empty text so the column is blank.
                leftColumn2.Text = Android.Text.Html.FromHtml("&#x2713;").ToString();
            }
            else
            {
                leftColumn2.Text = string.Empty;
            }

            leftColumn2.Gravity = GravityFlags.Center;

            // Only the managed wrappers are disposed; the native views stay attached to
            // linearHolderAll, which is the view returned.
            bigText.Dispose();
            smallText.Dispose();
            leftColumn.Dispose();

            return linearHolderAll;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return filteredGroups[groupPosition].Rows.Count;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return groupPosition;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            LinearLayout groupView = null;
            // Unlike child rows, group headers reuse a recycled view when one is given and inflate
            // the header layout only when there is none.
            if (convertView == null)
            {
                LayoutInflater infalInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                groupView = (LinearLayout)infalInflater.Inflate(Resource.Layout.ListSelectionGroupHeader, null);
            }
            else
            {
                groupView = (LinearLayout)convertView;
            }

            var group = filteredGroups[groupPosition];
            TextView titleTextView = groupView.FindViewById<TextView>(Resource.Id.titleTextView);
            titleTextView.Text = group.Text;

            groupView.SetBackgroundColor(Color.Gray);
            titleTextView.SetTextColor(Color.White);

            // if the group header is empty, don't show it on the screen
            if (groups.Count == 1 && string.IsNullOrWhiteSpace(group.Text))
            {
                groupView.Visibility = ViewStates.Invisible;
                titleTextView.SetHeight(0);
            }

            titleTextView.Dispose();

            return groupView;
        }

        public override int GroupCount
        {
            get { return filteredGroups.Count; }
        }

        public override bool HasStableIds
        {
            get { return false; }
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // Blocks the placeholder row made by FilterGroup. Any row whose large text is exactly
            // "No matches" is also not selectable.
            return (filteredGroups[groupPosition].Rows[childPosition].LargeText != NoMatches);
        }
        #endregion


        public void FilterGroup(List<ListSelectionGroup> filtereredList)
        {
            // The list passed in is copied, so later changes to the caller's list do not reach the
            // adapter.
            this.filteredGroups = new List<ListSelectionGroup>(filtereredList);

            // if there are no results of the filter (to prevent from blowing up the listview)
            if (!this.filteredGroups.Any())
            {
                // An empty filter result becomes one group titled "No matches" with one row
                // showing "No matches" in both texts, so the list always has a group to show.
                this.filteredGroups = new List<ListSelectionGroup> { new ListSelectionGroup
                    {
                        Text = NoMatches,
                        Rows = new List<ListSelectionRow>
                        {
                             new ListSelectionRow()
                            {
                                LargeText = NoMatches,
                                SmallText = NoMatches
                            }
                        }
                    }
                };
            }

            // Makes the list view query GroupCount, GetChildrenCount and the views again against
            // the new filteredGroups.
            NotifyDataSetChanged();
        }

        private void SetNoMatches(ListSelectionRow row)
        {
            row.SmallText = NoMatches;
            row.LargeText = NoMatches;
        }
    }
}
