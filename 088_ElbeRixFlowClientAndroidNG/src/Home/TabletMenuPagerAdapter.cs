/*
 * Pages the home menus on tablets, one page per menu in the collection. Each page is a freshly
 * inflated layout whose recycler view shows that menu in a wrapping flexbox grid. It also maps
 * between page indexes, menu ids and workflows so callers can jump to the page that holds a given
 * menu or workflow. A small click listener forwards a workflow row click to its menu adapter.
 */
using System;
using System.Linq;
using String = Java.Lang.String;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Framework.Util;
using AndroidX.Fragment.App;
using Com.Google.Android.Flexbox;

namespace ElbeRix.Flow.Client.Android.NG.Home
{
	public class TabletMenuPagerAdapter : PagerAdapter
	{
		private readonly HomeViewTabletFragment _homeView;
		private readonly MenuCollection _menuCollection;
		private readonly IIconResolver _iconResolver;
		private readonly IHomeViewStrings _homeViewStrings;

		public TabletMenuPagerAdapter(HomeViewTabletFragment homeViewTabletFragment, MenuCollection menuCollection, IIconResolver iconResolver, IHomeViewStrings homeViewStrings)
		{
			_homeView = homeViewTabletFragment;
			_menuCollection = menuCollection;
			_iconResolver = iconResolver;
			_homeViewStrings = homeViewStrings;
		}

		public override int Count => _menuCollection.Menus.Count();

		public override bool IsViewFromObject(View view, Java.Lang.Object @object)
		{
			// InstantiateItem returns the page view itself as the key object, so identity
			// comparison is enough here.
			return view == @object;
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			return new String(_menuCollection.Menus.ElementAt(position).Title);
		}

		public IMaybe<int> PageOfWorkflow(Guid workflowIdentity)
		{
			// Returns the index of the first menu that has an uncategorized workflow with this
			// identity. Entries of the other kind never match. If no menu matches, the result is
			// none.
			return _menuCollection.Menus
				.FirstIndexOrNone(m => m.UncategorizedItems.Any(u => u.Match(w => w.Identity == workflowIdentity, i => false)));
		}

		public IMaybe<int> PageOfMenu(MenuId menuId)
		{
			return _menuCollection.Menus
				.FirstIndexOrNone(m => m.MenuId.Equals(menuId));
		}

		public IMaybe<MenuId> MenuOfPage(int page)
		{
			// Out-of-range pages, including negative ones, yield none instead of letting ElementAt
			// throw.
			if (page >= Count || page < 0)
				return Actually.No<MenuId>();

			return _menuCollection.Menus.ElementAt(page).MenuId.ToSome();
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			container.RemoveView((View) @object);
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			// The page is inflated with attachToRoot false and then added by hand below. The same
			// view is returned so DestroyItem can remove it.
			var mainMenuFragment = LayoutInflater.From(container.Context).Inflate(Resource.Layout.main_menu_fragment, container, false);
			var recyclerView = mainMenuFragment.FindViewById<RecyclerView>(Resource.Id.menu_recycler_view);

			var layoutManager = new FlexboxLayoutManager(container.Context)
			{
				FlexDirection = FlexDirection.Row, AlignItems = AlignItems.FlexStart, FlexWrap = FlexWrap.Wrap
			};
			
			recyclerView.SetLayoutManager(layoutManager);
			recyclerView.VerticalScrollBarEnabled = false;
			
			// The home fragment is passed for three separate parameters of the menu adapter. A new
			// ColorMixer is created for each page.
			recyclerView.SetAdapter(new FlexMenuCollectionAdapter(_menuCollection.Menus.ElementAt(position), _homeView, _homeView, _iconResolver, layoutManager, new ColorMixer(), _homeView, _homeViewStrings).ToRealAdapter());
			container.AddView(mainMenuFragment);
			return mainMenuFragment;
		}
	}

	/// <summary>
	/// Derives from Java.Lang.Object so it can implement the Java click interface. It holds one
	/// workflow and hands it to the adapter on click.
	/// </summary>
	class WorkflowRowOnClickListener : Java.Lang.Object, View.IOnClickListener
	{
		public WorkflowRowOnClickListener(Workflow workflow, IMenuCollectionAdapter adapter)
		{
			Workflow = workflow;
			Adapter = adapter;
		}

		private Workflow Workflow { get; }
		private IMenuCollectionAdapter Adapter { get; }
		
		public void OnClick(View v)
		{
			Adapter.OnWorkflowClicked(Workflow);
		}
	}
}
