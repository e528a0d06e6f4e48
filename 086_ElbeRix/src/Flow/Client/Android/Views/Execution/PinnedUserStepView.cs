/*
 * Shows pinned user steps in a vertical list. At construction it attaches an adapter built from
 * the binding context that is current at that moment and an execution template selector. The
 * nested adapter reuses the base header adapter's view creation and only clears each item's
 * background.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using IdentityModel.Client;
using ElbeRix.Flow.Client.Android.ExecutionManager.Authentication;
using ElbeRix.Flow.Client.Android.ExecutionManager.Host;
using ElbeRix.Flow.Client.Android.ExecutionManager.Managers;
using ElbeRix.Flow.Client.Android.ExecutionManager.Templates;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Executor;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Authentication;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.HistoryEvents;
using ElbeRix.Flow.Client.Runtime.Authentication;
using ElbeRix.Flow.Engine.Logic.InMemoryEngine.Flow.RuntimeError;
using ElbeRix.Flow.Generator.Resources.Strings.Mobile;
using Cirrious.MvvmCross.Views;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;

namespace ElbeRix.Flow.Client.Android.Views.Execution
{
    public class PinnedUserStepView : HeaderRecyclerView
    {
        public PinnedUserStepView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
            // The binding context is the one current when the constructor runs. The adapter is
            // therefore fixed for the lifetime of this view.
            SetAdapter(new PinnedUserStepViewAdapter(Cirrious.MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContextHelpers.Current(),
                new ExecutionViewTemplateSelector(), this));
            // The layout manager is set after the adapter, and items stack in one column.
            SetLayoutManager(new LinearLayoutManager(context));
        }

        /// <summary>
        /// This differs from the base adapter only in how new item views are finished.
        /// </summary>
        class PinnedUserStepViewAdapter : HeaderRecyclerViewAdapter
        {
            public PinnedUserStepViewAdapter(IMvxAndroidBindingContext bindingContext, IRecyclerViewTemplateSelector templateSelector, HeaderRecyclerView recyclerView)
                : base(bindingContext, templateSelector, recyclerView)
            {
            }

            public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // The base adapter chooses and inflates the layout for the view type and binds the
                // holder.
                var viewHolder = base.OnCreateViewHolder(parent, viewType);
                // Pinned items are drawn without the item background.
                viewHolder.ItemView.Background = null;
                return viewHolder;
            }
        }
    }
}
