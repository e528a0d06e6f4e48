/*
 * Puts an execution's earlier steps in a vertical list. The constructor gives it a linear layout
 * manager, and a caller must invoke SetAdaper to attach a history adapter. That adapter is built
 * from the activity's binding context and the execution view model.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.ExecutionManager.Managers;
using ElbeRix.Flow.Client.Android.ExecutionManager.Templates;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.HistoryEvents;
using ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;

namespace ElbeRix.Flow.Client.Android.Views.Execution
{
    public class HistoryView : HeaderRecyclerView
    {
       

        public HistoryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Items stack vertically in a single column.
            SetLayoutManager (new LinearLayoutManager(context));
        }

        public void SetAdaper(MainExecutionActivity activity, ExecutionViewModel executionViewModel)
        {
            // The adapter fills its list and scrolls to the last entry while it is being
            // constructed, so the list is populated as soon as it is attached.
            SetAdapter(new HistoryViewAdapter(activity.BindingContext, executionViewModel, this));
        }
    }
}
