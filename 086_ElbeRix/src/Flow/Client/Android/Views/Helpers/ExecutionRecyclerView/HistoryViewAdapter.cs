/*
 * Lists an execution's earlier steps for the history view. Refresh takes every step except the
 * last, keeps those marked ShowInHistory and stores their historical view models. It then redraws
 * the list and scrolls to the newest entry. The layout id returned for each item doubles as its
 * view type. Each created holder inflates that layout and runs the view model's activate command
 * on click.
 */
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.ExecutionManager.Templates;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.HistoryEvents;
using Cirrious.MvvmCross.Views;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.MvvmCross.Resources;
using Android.Graphics.Drawables;
using Android.Graphics;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView
{
    class HistoryViewAdapter : RecyclerView.Adapter
    {

        private readonly IMvxAndroidBindingContext bindingContext;
        private readonly ExecutionViewModel viewModel;
        private readonly ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView.HeaderRecyclerView recyclerView;
        /// <summary>
        /// This is a snapshot made by Refresh. Changes to viewModel.Steps appear only after Refresh
        /// is called again.
        /// </summary>
        private readonly List<object> steps = new List<object>();

        private readonly HistoryTemplateSelector templateSelector;

        public HistoryViewAdapter(
            IMvxAndroidBindingContext bindingContext, 
            ExecutionViewModel viewModel, 
            ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView.HeaderRecyclerView recyclerView)
        {
            this.bindingContext = bindingContext;
            this.viewModel = viewModel;
            this.recyclerView = recyclerView;
            templateSelector = new HistoryTemplateSelector();
            // The list is filled before the adapter is attached, so the first layout already has
            // the entries.
            Refresh();
        }

        public void Refresh()
        {
            steps.Clear();
            // The last step is left out. For example, with 5 steps only the first 4 are filtered.
            // With no steps, Take(-1) yields nothing.
            steps.AddRange(viewModel.Steps.Take(viewModel.Steps.Count-1).Where(s=>s.Item.ShowInHistory).Select(s=>s.Item.GetHistoricalViewModel()));
            NotifyDataSetChanged();
            // Scrolls so the most recent historical step is visible.
            recyclerView.ScrollToPosition(steps.Count-1);
        }


        public override int ItemCount => steps.Count;

        public override int GetItemViewType(int position)
        {
            var item = steps[position];
            // The layout resource id serves as the view type, which OnCreateViewHolder inflates
            // directly.
            var template = templateSelector.GetLayoutForType(item);
            return template;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = steps[position];
            ((MvxViewHolder)holder).DataContext = item;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context that shares the adapter's inflater.
            var context = new MvxAndroidBindingContext(parent.Context, bindingContext.LayoutInflater);
            var view = context.BindingInflate(viewType, parent, false);
            // Every row runs the same ActivateItemCommand when clicked.
            return new MvxViewHolder(view, context)
            {
                Click = viewModel.ActivateItemCommand
            };
        } 
  
    }
}
