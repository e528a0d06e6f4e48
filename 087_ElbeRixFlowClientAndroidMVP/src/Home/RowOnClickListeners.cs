/*
 * Click listeners that pass a row's workflow or menu to the home menu adapter, with a long-press
 * path for menus.
 */
using Android.Views;
using ElbeRix.Flow.Client.Presenter.Home;
using Menu = ElbeRix.Flow.Client.Presenter.Home.Menu;

namespace ElbeRix.Flow.Client.Android.MVP.Home {
	class WorkflowRowOnClickListener : Java.Lang.Object, View.IOnClickListener {
		
		public WorkflowRowOnClickListener(Workflow workflow, IMenuCollectionAdapter adapter) {
			Workflow = workflow;
			Adapter = adapter;
		}
		
		private Workflow Workflow { get; }
		private IMenuCollectionAdapter Adapter { get; }

		/// <summary>
		/// Passes along the workflow given at construction, not anything read from the clicked
		/// view.
		/// </summary>
		public void OnClick(View v) => Adapter.OnWorkflowClicked(Workflow);
	}

	internal class MenuRowOnClickListener : Java.Lang.Object, View.IOnClickListener, View.IOnLongClickListener {

		public MenuRowOnClickListener(Menu menu, MenuCollectionAdapter adapter) {
			Menu = menu;
			Adapter = adapter;
		}

		private Menu Menu { get; }
		private MenuCollectionAdapter Adapter { get; }

		public void OnClick(View v) => 
			Adapter.OnMenuClicked(Menu);
		
		public bool OnLongClick(View v) {
			Adapter.OnMenuLongClicked(Menu);
			// Returning true consumes the long press, so no ordinary click follows it.
			return true;
		}
	}
}
