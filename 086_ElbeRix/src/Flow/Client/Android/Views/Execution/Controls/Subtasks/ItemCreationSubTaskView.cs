/*
 * Shows an item-creation sub-task as a list: a header row from the view model's text and icon,
 * then the created items, then the view model itself as the last row. The base fragment creates
 * the adapter in OnFullyCreatedAsync, and this override fills it right after the base call. A weak
 * subscription to the view model's property changes rebuilds the list on every change, and it is
 * cleared on detach. A 50 dp top margin is applied in portrait when requested, and the request is
 * kept on the view model.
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
	[MvxViewFor(typeof(ItemCreationSubTaskViewModel))]
	[Register("elberix.flow.client.android.views.execution.controls.subtasks.ItemCreationSubTaskView")]
	public class ItemCreationSubTaskView : SubTaskListFragment
	{
		bool returnFromSubtask;

		/// <summary>
		/// Always uses the non-flattened SubTaskItemDetails layout.
		/// </summary>
		public ItemCreationSubTaskView()
			: base(false)
		{
		}

		WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

		public new ItemCreationSubTaskViewModel ViewModel
		{
			get { return (ItemCreationSubTaskViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override void OnFullyCreatedAsync()
		{
			 // Must precede UpdateItems, which relies on the Adapter created in the base call.
			 base.OnFullyCreatedAsync();
			UpdateItems();
			subscriptions.Add(ViewModel.WeakSubscribe(ViewModel_PropertyChanged));

			if (ShouldHaveMargin || ViewModel.UseTopMargin)
			{
				if (!((MainExecutionActivity)Activity).IsLandscape)
					((ViewGroup.MarginLayoutParams)View.LayoutParameters).TopMargin = ViewEx.DpToPx(View, 50);
				// Recorded even in landscape, so later views of the same view model also enter
				// this branch.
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
			UpdateItems();
		}

		void UpdateItems()
		{
			List<object> list = new List<object>();
			// Unlike the checklist view, no wrapper is passed to the header.
			SubTaskHeaderViewModel viewModel = new SubTaskHeaderViewModel(ViewModel.Text, ViewModel.IconString, null);
			list.Add(viewModel);
			list.AddRange(ViewModel.Items.Cast<object>());
			// Appending the view model itself makes it the final row, after all items; its layout
			// is chosen by type in the base fragment's template selector.
			list.Add(ViewModel);
			Adapter.UpdateItemSource(list);
		}
	}
}
