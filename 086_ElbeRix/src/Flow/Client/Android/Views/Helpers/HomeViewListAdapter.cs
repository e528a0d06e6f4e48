/*
 * Adapter for the home screen list. It shows either a flat list of workflow or execution items or,
 * when the source holds workflow groups, one list in which each named group is followed by its
 * workflows. Count and GetRawItem switch to a flattened copy in the grouped case, and
 * GetBindableView picks a layout by item type. Change notifications are swallowed, and group
 * header rows are disabled.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Cirrious.MvvmCross.Binding.ExtensionMethods;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using AlertDialog = Android.App.AlertDialog;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    // work around for flattenning grouped list
    // GroupView is headerview
    // flatten grouped list and show them as one list
    class HomeViewListAdapter : MvxAdapter
    {
        bool isDisposed = false;

        public HomeViewListAdapter(Context context)
            : base(context)
        {
        }

        public HomeViewListAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        {
        }

        /// <summary>
        /// Both overloads do nothing, so collection changes never reach the base adapter through
        /// them.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
        }

        public override void NotifyDataSetChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Log.WriteLine(LogPriority.Debug, "HomeViewListAdapter", "NotifyDataSetChanged");

            // Just no-op, but no-opping prevents dialog to be hided
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.isDisposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returning false makes the list ask IsEnabled for each position, which keeps group header
        /// rows from being clicked.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override bool IsEnabled(int position)
        {
            var elem = GetRawItem(position);

            if (elem is HomeViewModel.WorkflowInfoGroupViewModel)
                return false;
            if (elem is WorkflowInfoViewModel)
                return (elem as WorkflowInfoViewModel).IsEnabled;
            if (elem is ExecutionInfoViewModel)
                return (elem as ExecutionInfoViewModel).IsEnabled;

            return true;
        }

        /// <summary>
        /// Always false, so the list never treats the adapter as empty.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public bool IsGroupedWorkflowList
        {
            get
            {
                // Only the first element is checked. When it is a group, every element must be a
                // group, or the Cast in FlattenedObjList throws.
                return ItemsSource.Count() > 0 && ItemsSource.ElementAt(0) is HomeViewModel.WorkflowInfoGroupViewModel;
            }
        }

        public override int Count
        {
            get
            {
                if (IsGroupedWorkflowList == true)
                    return FlattenedObjList().Count;

                return base.Count;
            }
        }

        /// <summary>
        /// Rebuilt on each Count and GetRawItem call. Groups with a blank Category add no header
        /// row: groups ("A", [w1, w2]) and ("", [w3]) give [A, w1, w2, w3], Count 4.
        /// </summary>
        private List<object> FlattenedObjList()
        {
            var flattened = new List<object>();
            var groupedWorkflows = ItemsSource.Cast<HomeViewModel.WorkflowInfoGroupViewModel>();
            foreach (var group in groupedWorkflows)
            {
                if (!string.IsNullOrWhiteSpace(group.Category))
                    flattened.Add(group);

                flattened.AddRange(group.Workflows);
            }
            return flattened;
        }

        /// <summary>
        /// Types not listed keep the incoming templateId.
        /// </summary>
        protected override View GetBindableView(View convertView, object source, int templateId)
        {
            if (source is WorkflowInfoViewModel)
                templateId = Resource.Layout.list_item_workflow_info;
            else if (source is HomeViewModel.WorkflowInfoGroupViewModel)
                templateId = Resource.Layout.list_item_workflow_category;
            else if (source is ExecutionInfoViewModel)
                templateId = Resource.Layout.list_item_execution_info;

            return base.GetBindableView(convertView, source, templateId);
        }

        public override object GetRawItem(int position)
        {
            if (IsGroupedWorkflowList)
                return FlattenedObjList()[position];

            return base.GetRawItem(position);
        }
    }
}
