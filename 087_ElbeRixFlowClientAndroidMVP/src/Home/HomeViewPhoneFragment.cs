/*
 * Shows the phone home screen as a list or two-column grid of workflow and inbox entries and
 * forwards every user action to an IHomeViewPresenter, which calls back into UpdateMenu, Started
 * and the Transition methods. Inject and Initialize must both run before the options menu is built
 * or the fragment resumes, because those paths use the presenter, search provider and banner
 * colour without null checks. Each menu update rebuilds a three-layer adapter chain (menu
 * collection inside offline banner inside logo) and a new layout manager. The scroll position is
 * therefore kept in _scrollState and reapplied afterwards.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using ElbeRix.Flow.Client.Android.MVP.Execution;
using ElbeRix.Flow.Client.Android.MVP.Home.Inboxes;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using static ElbeRix.Flow.Client.Presenter.Home.HomeViewDisplayMode;
using static ElbeRix.Framework.Util.Actually;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
	public class HomeViewPhoneFragment : FragmentBase, IHomeViewFragment,IWorkflowClickListener, Inboxes.IInboxClickListener, IOfflineAreaClickListener, SwipeRefreshLayout.IOnRefreshListener, IViewFinder {
		SwipeRefreshLayout _swipeRefreshLayout;
		OfflineBannerAdapter _currentOfflineBannerAdapter;
		LogoAdapter _logoAdapter;
		/// <summary>
		/// Created once, on the first UpdateMenu, together with _itemTouchHelper; later updates
		/// only re-point it at the new adapter.
		/// </summary>
		IMaybe<HomeSwipeController>  _swipeController = No<HomeSwipeController>();
		ColorCode _bannerColor;
		IIconResolver _iconResolver;
		ViewDisposalBag _bag;
		ProgressOverlay _progressOverlay;
		ILogoSource<global::Android.Graphics.Bitmap> _logoSource;
		IHomeViewPresenter _presenter;
		IMenuDisclosureState _menuDisclosureStateContainer;
		IHomeViewDisplayModeState _homeViewDisplayModeContainer;
		MenuCollectionAdapter _menuCollectionAdapter;
		IHomeViewStrings _homeViewStrings;
		IColorMixer _colorMixer;
		HomeSearchProvider _searchProvider;
		/// <summary>
		/// One-shot action run at the end of the next UpdateMenu and then cleared; used to hide the
		/// overlay shown while a reload was already in progress on resume.
		/// </summary>
		private IMaybe<Action> _extraReloadAction = No<Action>();
		/// <summary>
		/// Holds the handle returned by presenter.Enrol so OnDestroy can unenrol exactly once.
		/// </summary>
		private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
		/// <summary>
		/// Saved layout-manager state, set before actions that rebuild the menu and cleared by
		/// pull-to-refresh so a refresh does not restore the old position.
		/// </summary>
		private IMaybe<IParcelable> _scrollState = No<IParcelable>();
		IMaybe<ItemTouchHelper> _itemTouchHelper = No<ItemTouchHelper>();
		private HomeViewDisplayMode _displayMode = HomeViewDisplayMode.List;
		private readonly Presenter.Shared.Receiver _progressReceiver = new Presenter.Shared.Receiver();

		protected HomeViewPhoneFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
		}

		public HomeViewPhoneFragment() {
		}

		public HomeViewPhoneFragment(int contentLayoutId) : base(contentLayoutId) {
		}

		RecyclerView MenuRecyclerView => this.RecyclerView(Resource.Id.homeRecyclerView);

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
			menu?.Clear();
			inflater.Inflate(Resource.Menu.HomeViewMenu, menu);

			var searchFieldItem = menu?.FindItem(Resource.Id.homeSearchField);
			var searchView = (SearchView)searchFieldItem?.ActionView;

			var autoCompleteTextView = searchView?.FindViewById<AutoCompleteTextView>(Resource.Id.search_src_text);
			// This line and the ones after it dereference without null checks, so the menu
			// resource must contain the search item with a SearchView action view.
			autoCompleteTextView.SetDropDownBackgroundResource(Resource.Color.white);

			var adapter = new HomeSearchAdapter(
				Context,
				HomeSearchAdapter.HomeSearchResultResourceId,
				_searchProvider,
				_homeViewStrings,
				_iconResolver,
				_colorMixer,
				homeResultItem => _presenter.OpenSearchResult(homeResultItem).InLoadMask(_progressOverlay).Start());

			autoCompleteTextView.Adapter = adapter;
			// Removes the SearchView width cap so the expanded field can fill the toolbar.
			searchView.MaxWidth = int.MaxValue;
			// Stops the keyboard from switching to a full-screen extracted editor, for example in
			// landscape.
			searchView.ImeOptions = (int)global::Android.Views.InputMethods.ImeFlags.NoExtractUi;

			searchView.SetSearchViewAppropriateColor(_bannerColor, _colorMixer);

			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override void OnSaveInstanceState(Bundle outState) {
			base.OnSaveInstanceState(outState);
			// Only saved while the view bag still exists, since MenuRecyclerView is looked up from
			// the inflated view.
			if (IsBagAvailable()) _scrollState = Yes( MenuRecyclerView.GetLayoutManager().OnSaveInstanceState());
		}

		public void Inject(IHomeViewPresenter presenter, IIconResolver iconResolver, ILogoSource<global::Android.Graphics.Bitmap> logoSource, IMenuDisclosureState disclosureStateContainer, ProgressOverlay progressOverlay, IHomeViewDisplayModeState homeViewDisplayModeContainer, IHomeViewStrings homeViewStrings, IColorMixer colorMixer) {
			// Enrolment happens before any presenter event is started, so callbacks triggered by
			// OnInitialize can already reach this fragment.
			_presenterUnenroller.Put(presenter.Enrol(this));
			_iconResolver = iconResolver;
			_homeViewStrings = homeViewStrings;
			_presenter = presenter;
			_logoSource = logoSource;

			_progressOverlay = progressOverlay;

			_menuDisclosureStateContainer = disclosureStateContainer;
			_homeViewDisplayModeContainer = homeViewDisplayModeContainer;

			_colorMixer = colorMixer;

			presenter.OnInitialize.Start();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			HasOptionsMenu = true;

			var view = inflater.Inflate(Resource.Layout.Fragment_Home_Phone, null);
			// The bag must exist before any lookup through View<TView>, such as the
			// SwipeRefreshLayout below.
			_bag = new ViewDisposalBag(view);

			MenuRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

			_swipeRefreshLayout = View<SwipeRefreshLayout>(Resource.Id.swipeContainer);
			_swipeRefreshLayout.SetOnRefreshListener(this);
			_swipeRefreshLayout.SetDistanceToTriggerSync(400);

			// Runs after the view and bag exist so injection can resolve views through this
			// IViewFinder.
			ViewInjector.Instance.Inject(this);

			return view;
		}

		public override void OnDestroy() {
			base.OnDestroy();
			_bag?.Dispose();
			_presenterUnenroller.Do(u => u.Unenrol());
		}

		public override void OnStart() {
			base.OnStart();
			// Offline-attention tracking is switched on at every start, after the views exist, and
			// off in OnStop.
			_presenter?.OnOfflineAttentionJobStatusChange.Start(true);
		}

		public override void OnStop() {
			_presenter?.OnOfflineAttentionJobStatusChange.Start(false);
			base.OnStop();
		}

		public void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider) {
			_bannerColor = bannerColor;
			_searchProvider = searchProvider;
		}
		public override void OnResume() {
			base.OnResume();
			// Normal resume: remember the scroll position and start the presenter, which answers
			// through Started. If a reload is still running, the overlay is shown now and hidden
			// by _extraReloadAction when that reload's UpdateMenu arrives.
			if (!_presenter.IsReloading()) {
				_scrollState = Yes( MenuRecyclerView.GetLayoutManager().OnSaveInstanceState());
				_presenter.OnStarted.InLoadMask(_progressOverlay).Run(InitializationMode());
			} else {
				_extraReloadAction = Yes<Action>(_progressOverlay.Hide);
				_progressOverlay.Show();
			}
		}

		public void UpdateMenu(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention) {
			// True when the mode is the same as on the previous update. Only in that case is the
			// saved scroll state reapplied further down.
			var isListToGridChange = _displayMode == _homeViewDisplayModeContainer.GetDisplayMode();

			_displayMode = _homeViewDisplayModeContainer.GetDisplayMode();

			var progressReceiver = _progressReceiver;
			// Each update builds fresh adapters. The menu adapter is wrapped by the offline banner
			// adapter, which is wrapped by the logo adapter, so RecyclerView positions include the
			// rows those wrappers add.
			_menuCollectionAdapter = new MenuCollectionAdapter(menuCollection, _menuDisclosureStateContainer , this, this, _iconResolver, _colorMixer, _displayMode, progressReceiver, _homeViewStrings);
			_currentOfflineBannerAdapter = new OfflineBannerAdapter(Activity, _menuCollectionAdapter, offlineAttention);
			_logoAdapter = new LogoAdapter(_currentOfflineBannerAdapter, _logoSource, _bannerColor);

			MenuRecyclerView.SetAdapter(_logoAdapter.ToRealAdapter());

			// The touch helper is attached only once, because the same RecyclerView stays in place
			// across updates.
			_itemTouchHelper.IfNone(() => {
				var swipeController = new HomeSwipeController(() => MenuRecyclerView,
					index => {
						var buttons = new List<SwipeButton>();
						_menuCollectionAdapter.GetItem(index).Workflow.IfSome(w => {
							buttons.Add(new SwipeButton(Context, _homeViewStrings.More, (int)global::Android.Graphics.Color.ParseColor("#717171"), (int)global::Android.Graphics.Color.ParseColor("#848484"), Resource.Drawable.ic_vector_dot_menu_horizontal, () => { 
								_presenter.OnWorkflowContextualSelected.Start(w);
							}));

							if (w.IsPaused) {
								buttons.Add(new SwipeButton(Context, _homeViewStrings.Restart, (int)global::Android.Graphics.Color.ParseColor("#127CAE"), (int)global::Android.Graphics.Color.ParseColor("#31708E"), Resource.Drawable.ic_vector_round_refresh, () => _presenter.OnRestartWorkflow.InLoadMask(_progressOverlay).Run(w.Identity)));
								buttons.Add(new SwipeButton(Context, _homeViewStrings.Quit, (int)global::Android.Graphics.Color.ParseColor("#FF2512"), (int)global::Android.Graphics.Color.ParseColor("#D05146"), Resource.Drawable.ic_vector_cancel, () => {
									// Saves the position before stopping, because the stop leads
									// to a menu rebuild that should keep the user's place.
									_scrollState = Yes( MenuRecyclerView.GetLayoutManager().OnSaveInstanceState());
									_presenter.OnStopWorkflow.InLoadMask(_progressOverlay).Run(w.Identity);
								}));
							}
						});

						return buttons;
					}, progressReceiver);

				var itemTouchHelper = new ItemTouchHelper(swipeController);
				itemTouchHelper.AttachToRecyclerView(MenuRecyclerView);

				_swipeController = swipeController.ToSome();
				_itemTouchHelper = itemTouchHelper.ToSome();
			} );


			// Re-run on every update because the adapter was replaced. The controller maps between
			// RecyclerView positions and menu-adapter indices through these callbacks and asks
			// which rows may be swiped.
			_swipeController.IfSome(controller => {
				controller.SetAdapterInfo(pos => _menuCollectionAdapter.IsItemSwipeable(pos),
					aPos => _menuCollectionAdapter.GetLocalIndex(aPos),
					lPos => _menuCollectionAdapter.GetActualIndex(lPos));
			});

			ChangeDisplayMode(_displayMode);

			// ChangeDisplayMode has just installed a new layout manager, so any saved state is
			// restored onto it.
			if (isListToGridChange) _scrollState.IfSome(state =>  MenuRecyclerView.GetLayoutManager().OnRestoreInstanceState(state));

			_extraReloadAction.IfSome(action => {
				action();
				_extraReloadAction = No<Action>();
			});
		}

		public void TransitionToExecutionView(Guid executionId) {
			var intent = new Intent(Context, typeof(ExecutionActivity));
			intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, executionId).Build());
			Activity.StartActivity(intent);
		}

		public void WorkflowClicked(Workflow workflow) {
			// Saved before starting so the list can return to the same place when the menu is
			// rebuilt.
			_scrollState = Yes( MenuRecyclerView.GetLayoutManager().OnSaveInstanceState());
			_presenter.OnStartWorkflow.InLoadMask(_progressOverlay).Start(workflow.Identity);
		}

		public void InboxClicked(Inbox inbox) => _presenter.OnOpenInbox.InLoadMask(_progressOverlay).Run(inbox.Id);


		public void TransitionToLoginView() {
		}

		public void OnRefresh() {
			_scrollState = No<IParcelable>();
			// The refresh spinner is cleared at once; the progress overlay shows the reload
			// instead.
			_presenter.OnReload.InLoadMask(_progressOverlay).Run();
			_swipeRefreshLayout.Refreshing = false;
		}

		public TView View<TView>(int id) where TView : View => _bag.View<TView>(id);

		public void TransitionToInboxView(Guid inboxId) {
			var inboxIntent = new Intent(Context, typeof(Inboxes.InboxActivity));
			inboxIntent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.InboxIdKey, inboxId).Build());
			Activity.StartActivity(inboxIntent);
		}

		public void TransitionToOfflineView() {
		}

		public void OfflineAreaClicked() => _presenter.OnOpenOfflineView.Start();

		public void TransitionToPreferenceView() {
		}

		public void InitializeContextualMenu(IContextualMenuPresenter presenter) =>
			ContextualMenuDialogSheet.NewInstance(presenter, _colorMixer, _iconResolver, _progressOverlay).Show(ParentFragmentManager, "home_contextual_view_dialog_fragment");

		void ChangeDisplayMode(HomeViewDisplayMode displayMode) {
			// Always installs a new layout manager, so the previous scroll position is lost unless
			// restored by the caller.
			_logoAdapter.SetDisplayMode(displayMode);

			if (displayMode == HomeViewDisplayMode.Grid) {
				var gridLayoutManager = new GridLayoutManager(Context, 2);
				// Two columns. The span lookup receives the logo adapter's full-width test and the
				// column count, so wrapper rows can be sized separately from menu items.
				gridLayoutManager.SetSpanSizeLookup(new HomeViewSpanSizeLookup(_logoAdapter.IsFullWidth, 2));
				MenuRecyclerView.SetLayoutManager(gridLayoutManager);
			} else {
				var linearLayoutManager = new LinearLayoutManager(Context);
				MenuRecyclerView.SetLayoutManager(linearLayoutManager);
			}
		}

		public void RaiseAttentionForOfflineData(IMaybe<OfflineAttention> attention) {
			// Null until the first UpdateMenu creates the banner adapter; later calls update the
			// current banner in place.
			_currentOfflineBannerAdapter?.SetAttention(attention);
		}

		public void Started(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention) {
			UpdateMenu(menuCollection, offlineAttention);
			// The menu is populated before the presenter is told the view is shown.
			this.HandleTransitionedToView(this, _presenter);
		}

		/// <summary>
		/// The adapter returns a position local to the menu collection, which is converted to the
		/// RecyclerView index that includes the wrapper rows.
		/// </summary>
		public void ScrollToWorkflow(Guid workflowIdentity) => _menuCollectionAdapter.GetWorkflowPosition(workflowIdentity)
			.IfSome(pos => MenuRecyclerView.GetLayoutManager().ScrollToPosition(_menuCollectionAdapter.GetActualIndex(pos)));

		bool IsBagAvailable() => (_bag != null) && (!_bag.IsDestroyed());
		public void NotifyPreferencesUpdated(string message) {
			Toast.MakeText(Context, message, ToastLength.Short)?.Show();
		}

		public global::Android.Content.Res.Resources FragmentResources {
			get {
				return Resources;
			}
		}

		public ILoggedInView LoggedInActivity {
			// Returns null when the hosting activity does not implement ILoggedInView.
			get { return Activity as ILoggedInView; }
		}
	}
}
