/*
 * Feeds an ExpandableListView with groups of selectable rows: each group becomes a header, and
 * each SelectableListRow becomes a child item showing large text, small text and a check-mark
 * column. The groups are copied into a list when the adapter is built, so later changes to the
 * source collection are not seen unless a new adapter is made. Row and header views are inflated
 * on demand or recycled from convertView and then refilled from that list. Every text view gets a
 * content description built from zero-padded group and row positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Engine.Runtime.UI;
using Newtonsoft.Json;
using ElbeRix.Flow.Communication.Facade;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class ListSelectionViewListAdapter : BaseExpandableListAdapter
    {
        private readonly Context context;
        private readonly bool multiSelect;
        private readonly List<ListRowGroup<SelectableListRow>> filteredGroupsList;
        private const string NO_MATCHES = "No matches";

        public ListSelectionViewListAdapter(
            FilteredListRowGroupCollection groups,
            Context context,
            bool multiSelect)
        {
            this.filteredGroupsList = groups.ToList();
            this.context = context;
            this.multiSelect = multiSelect;
        }

        /// <summary>
        /// Child objects are the string "group/child" wrapped as a Java object, e.g. "1/4"; the row
        /// data itself is read from the list in GetChildView.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return groupPosition + "/" + childPosition;
        }

        /// <summary>
        /// The id is only the child position, so children in different groups share ids, and
        /// HasStableIds returns false.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            LinearLayout itemView;
            // Positions are padded to three digits: group 2, row 15 gives item_g002_r015_, so
            // descriptions read like item_g002_r015_large_text.
            string childControlPrefix = "item_g" + groupPosition.ToString("D3") + "_r" + childPosition.ToString("D3") + "_";
            if (convertView == null)
            {
                var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                itemView = (LinearLayout)layoutInflater.Inflate(Resource.Layout.list_selection_view_list_item, null);
            }
            else
            {
                itemView = (LinearLayout)convertView;
            }

            // The group's rows are copied to a list on each call so the child can be picked by
            // index.
            var rows = this.filteredGroupsList[groupPosition].Rows.ToList();
            SelectableListRow row = rows[childPosition];

            itemView.DoById<TextView>(Resource.Id.text_1, largeTextView =>
                {
                    largeTextView.Text = row.LargeText;
                    largeTextView.ContentDescription = childControlPrefix + "large_text";
                });
            itemView.DoById<TextView>(Resource.Id.text_2, smallTextView =>
                {
                    smallTextView.Text = row.SmallText;
                    smallTextView.ContentDescription = childControlPrefix + "small_text";
                });
            itemView.DoById<TextView>(Resource.Id.checkbox, checkBoxView =>
                {
                    checkBoxView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
                    checkBoxView.SetTextColor(Color.White);
                    checkBoxView.SetTextSize(ComplexUnitType.Dip, 16);
                    // StyleHelper runs after the default white 16dip text is set, so whatever it
                    // sets on the check column takes precedence over those defaults.
                    StyleHelper.StyleRow(row.Style, itemView, checkBoxView);
                    // Selected rows show a check mark decoded from the HTML entity with 5px
                    // padding on each side; other rows get a single space and no padding.
                    if (row.IsSelected == true)
                    {
                        checkBoxView.Text = Html.FromHtml("&#x2713;").ToString();
                        checkBoxView.SetPadding(5, 5, 5, 5);
                        checkBoxView.ContentDescription = childControlPrefix + "checkbox_selected";
                    }
                    else
                    {
                        checkBoxView.Text = " ";
                        checkBoxView.SetPadding(0, 0, 0, 0);
                        checkBoxView.ContentDescription = childControlPrefix + "checkbox";
                    }

                    checkBoxView.Gravity = GravityFlags.Center;
                });

            return itemView;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return this.filteredGroupsList[groupPosition].Rows.Count();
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
            LinearLayout groupView;
            string childControlPrefix = "group_header_g" + groupPosition.ToString("D3") + "_";
            if (convertView == null)
            {
                var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                groupView = (LinearLayout)layoutInflater.Inflate(Resource.Layout.list_selection_view_list_group_header, null);
            }
            else
            {
                groupView = (LinearLayout)convertView;
            }

            var group = this.filteredGroupsList[groupPosition];
            groupView.DoById<TextView>(Resource.Id.header, largeTextView =>
            {
                largeTextView.Text = group.Text;
                largeTextView.ContentDescription = childControlPrefix + "header_text";

                // A lone group with a blank title has no meaningful header, so the header is made
                // invisible and its text view is shrunk to zero height.
                if (this.filteredGroupsList.Count == 1 && string.IsNullOrWhiteSpace(group.Text))
                {
                    groupView.Visibility = ViewStates.Invisible;
                    largeTextView.SetHeight(0);
                }
            });

            return groupView;
        }

        public override int GroupCount
        {
            get
            {
                return this.filteredGroupsList.Count;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Every row reports itself selectable, so child clicks reach the list's listener.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }
}
