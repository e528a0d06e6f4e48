/*
 * A linear layout that lists sub-task rows in a HeaderRecyclerView, using the SubTaskItemDetails
 * layout for every row. Attaching to the window creates a fresh adapter from the current binding
 * context. Items are pushed only when ViewModel is assigned, so assignment has to come after
 * attachment, when the adapter exists.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Binding.Droid.BindingContext;

using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.Subtasks
{
	public class SubTaskListView : LinearLayout
	{
		HeaderRecyclerViewAdapter subTaskRecyclerViewAdapter;
		SubTaskListViewModel viewModel;

		public SubTaskListView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public SubTaskListViewModel ViewModel
		{
			get
			{
				return viewModel;
			}
			set
			{
				viewModel = value;
				// This uses the adapter created in OnAttachedToWindow; assigning before attach
				// reaches a null adapter.
				subTaskRecyclerViewAdapter.UpdateItemSource(viewModel.SubTasks);
			}
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			this.DoById<HeaderRecyclerView>(Resource.Id.subTaskRecyclerView, subTaskRecyclerView =>
			{
				subTaskRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
				// The adapter uses the current binding context rather than one owned by this view.
				subTaskRecyclerViewAdapter = new HeaderRecyclerViewAdapter(MvxAndroidBindingContextHelpers.Current(), new SubTaskListTemplateSelector(), subTaskRecyclerView);
				subTaskRecyclerView.SetAdapter(subTaskRecyclerViewAdapter);
			});
		}

		private class SubTaskListTemplateSelector : IRecyclerViewTemplateSelector
		{
			public int GetLayoutForType(object item)
			{
				// Every item, whatever its type, gets the same row layout.
				return Resource.Layout.SubTaskItemDetails;
			}

			public bool IsHeader(object item)
			{
				return false;
			}
		}
	}
}
