/*
 * Base fragment for sub-task screens. Its constructor flag picks between the flattened checklist
 * layout and the plain sub-task layout when the view is inflated. Both the view-created and
 * view-model-set callbacks are forwarded to a ViewFullyCreatedInvoker built with this fragment as
 * its listener. OnFullyCreatedAsync finds the createdSubTasks recycler view inside the inflated
 * view and attaches a HeaderRecyclerViewAdapter, which derived views fill through Adapter. A
 * private template selector maps each row object to a layout by its type.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;

using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.Subtasks
{
	public abstract class SubTaskListFragment : MvxFragment, IViewFullyCreatedInvokerListener, IViewWithTopMargin
	{
		bool flattenChecklist;
		ViewFullyCreatedInvoker invoker;

		public SubTaskListFragment(bool flattenChecklist)
		{
			this.flattenChecklist = flattenChecklist;
			// The invoker receives both lifecycle signals below; derived views read View and
			// ViewModel in OnFullyCreatedAsync, so they depend on both being available.
			invoker = new ViewFullyCreatedInvoker(this);
		}

		protected HeaderRecyclerViewAdapter Adapter { get; private set; }

		public bool ShouldHaveMargin { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The binding context has to exist before BindingInflate, which binds the inflated
			// layout against it.
			this.EnsureBindingContextIsSet(savedInstanceState);
			if (flattenChecklist)
				return this.BindingInflate(Resource.Layout.CheckListItemDetails, container, false);
			return this.BindingInflate(Resource.Layout.SubTaskItemDetails, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			invoker.ViewCreated();
		}

		public override void OnViewModelSet()
		{
			base.OnViewModelSet();
			invoker.ViewModelSet();
		}

		/// <summary>
		/// Every menu item, whatever its id, runs the sub-task view model's BackCommand, and
		/// returning true marks the selection as handled.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			((SubTaskViewModel)ViewModel).BackCommand.Execute();
			return true;
		}

		/// <summary>
		/// Inflates the given layout with bindings into the subTasks group found inside the
		/// supplied view.
		/// </summary>
		protected View AddSubTaskView(int resource, View view)
		{
			var min = view.FindViewById<ViewGroup>(Resource.Id.subTasks);
			return this.BindingInflate(resource, min);
		}

		public virtual void OnFullyCreatedAsync()
		{
			var resource = Resource.Id.createdSubTasks;

			View.DoById<HeaderRecyclerView>(resource, createdSubTasks =>
			{
				createdSubTasks.SetLayoutManager(new LinearLayoutManager(View.Context));
				// The adapter shares the fragment's binding context, so its rows bind against the
				// same context as the fragment.
				Adapter = new HeaderRecyclerViewAdapter((IMvxAndroidBindingContext)BindingContext, new SubTaskTemplateSelector(), createdSubTasks);
				createdSubTasks.SetAdapter(Adapter);
			});
		}

		private class SubTaskTemplateSelector : IRecyclerViewTemplateSelector
		{
			/// <summary>
			/// The checks run in order and the first match wins; an item matching none of them
			/// yields 0.
			/// </summary>
			public int GetLayoutForType(object item)
			{
				if (item is CreatedSubTaskViewModel)
					return Resource.Layout.CreatedSubTaskItemDetails;
				if (item is SubTaskViewModel)
					return Resource.Layout.SubTaskItemDetails;
				if (item is SubTaskHeaderViewModel)
					return Resource.Layout.SubTaskHeaderDetails;
				if (item is CheckListItemViewModel)
					return Resource.Layout.CreatedSubTaskItemDetails;
				return 0;
			}

			public bool IsHeader(object item)
			{
				// No row is treated as a header, so SubTaskHeaderViewModel rows are laid out like
				// ordinary rows.
				return false;
			}
		}
	}
}
