/*
 * Shows a checklist sub-task as a list of rows: a header built from the view model's text, icon
 * and wrapper, followed by the view model's items. The rows are pushed into the adapter that the
 * base fragment creates in OnFullyCreatedAsync. Any later property change on the view model
 * rebuilds the whole list, through a weak subscription that is cleared on detach. When a margin is
 * requested, a 50 dp top margin is applied in portrait, and the choice is recorded on the view
 * model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.Subtasks
{
    [MvxViewFor(typeof(CheckListSubTaskViewModel))]
    [Register("elberix.flow.client.android.views.execution.controls.CheckListSubTaskView")]
	public class CheckListSubTaskView : SubTaskListFragment
	{
		/// <summary>
		/// A parameterless constructor passing false selects the SubTaskItemDetails layout in the
		/// base fragment's OnCreateView.
		/// </summary>
		public CheckListSubTaskView()
			: this(false)
		{
		}

		WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

		public CheckListSubTaskView(bool flattenChecklist)
			: base(flattenChecklist)
		{
		}

		public new CheckListSubTaskViewModel ViewModel
		{
			get { return (CheckListSubTaskViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override void OnFullyCreatedAsync()
		{
			// The base call must run first, because it creates the Adapter that UpdateItems writes
			// to.
			base.OnFullyCreatedAsync();
			UpdateItems();
			subscriptions.Add(ViewModel.WeakSubscribe(ViewModel_PropertyChanged));

			if (ShouldHaveMargin || ViewModel.UseTopMargin)
			{
				if (!((MainExecutionActivity)Activity).IsLandscape)
					((ViewGroup.MarginLayoutParams)View.LayoutParameters).TopMargin = ViewEx.DpToPx(View, 50);
				// The flag is set even in landscape, where no margin is applied, so a later
				// instance showing this view model also takes the margin branch.
				ViewModel.UseTopMargin = true;
			}
		}

		public override void OnDetach()
		{
			base.OnDetach();
			subscriptions.Clear();
		}

		void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The property name is ignored, so every change rebuilds the full list.
			UpdateItems();
		}

		void UpdateItems()
		{
			List<object> list = new List<object>();
			// The header is always row 0, and the checklist items follow it in their view model
			// order.
			SubTaskHeaderViewModel viewModel = new SubTaskHeaderViewModel(ViewModel.Text, ViewModel.IconString, ViewModel.Wrapper);
			list.Add(viewModel);
			list.AddRange(ViewModel.Items.Cast<object>());
			Adapter.UpdateItemSource(list);
		}
	}
}
