/*
 * Shows one inbox's tasks and categories in a recycler, either full-screen with the activity's
 * action bar or inside an InboxDialogFragment with its own toolbar menu. OnCreateView resolves the
 * inbox id, inflates the layout and has ViewInjector call Inject. Inject enrols with the presenter
 * and starts OnInitialize. Initialize styles the toolbar and runs OnStarted, and Started builds
 * the adapter and sorter from the saved view state. After that, every change to sort mode, search
 * query or calendar day is sent back as an InboxViewState through OnChangeViewState. The
 * execution-transition flag and the list's scroll position survive recreation through the
 * instance-state bundle.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Execution;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
   public class InboxViewFragment : Fragment, IInboxViewFragment
   {
      public InboxViewFragment() { }
      public InboxViewFragment(int contentLayoutId) : base(contentLayoutId) { }
      /// <summary>
      /// Constructor used by the Android runtime when it wraps an existing Java object.
      /// </summary>
      protected InboxViewFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

      private string _searchFilter;
      private Guid _inboxId;
      private SearchView _searchView;
      private InboxSorterControl _inboxSorterControl;
      private InboxAdapter _inboxAdapter;
      private IInboxPresenter _presenter;
      private ViewDisposalBag _bag;
      private IInboxStrings _strings;
      private ILoadMask _progressOverlay;
      private IColorMixer _colorMixer;
      private ColorCode _bannerColor;
      private IIconResolver _iconResolver;
      /// <summary>
      /// Set at the end of OnCreateView so the first OnResume skips sending view state; at that
      /// point the sorter and adapter that GetCurrentViewState reads may not exist yet.
      /// </summary>
      private bool _beingCreated;
      /// <summary>
      /// Set when the execution activity is started and kept in the saved bundle, so that returning
      /// to this inbox triggers a menu reload in OnResume.
      /// </summary>
      private bool _transitionToExecution;
      private IOnlinenessStatusProvider _onlinessStatusProvider;

      private static int ResourceMenu => Resource.Menu.InboxToolbar;
      private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
      /// <summary>
      /// Scroll position restored from the bundle; it is applied only once an adapter has been set
      /// in InitializeFromSavedState.
      /// </summary>
      private IMaybe<IParcelable> _scrollState = Actually.No<IParcelable>();
      /// <summary>
      /// Queued in OnResume when a reload is still running, and run once by the next Started call
      /// to hide the overlay shown for it.
      /// </summary>
      private IMaybe<Action> _extraReloadAction = Actually.No<Action>();

      public override void OnSaveInstanceState(Bundle outState)
      {
         outState.PutBoolean(HomeViewBundleKeys.StartedExecutionStateKey, _transitionToExecution);

         // The recycler is looked up through the inflated view, so scroll state is saved only
         // while the bag still holds a live view.
         if (IsBagAvailable())
            outState.PutParcelable(
               "se.elberix.flow.shared.SCROLL_STATE",
               InboxRecyclerView.GetLayoutManager().OnSaveInstanceState()
            );

         base.OnSaveInstanceState(outState);
      }

      public override void OnViewStateRestored(Bundle savedInstanceState)
      {
         if (savedInstanceState?.ContainsKey(HomeViewBundleKeys.StartedExecutionStateKey) ?? false)
            _transitionToExecution = savedInstanceState.GetBoolean(HomeViewBundleKeys.StartedExecutionStateKey);

         if (savedInstanceState?.ContainsKey("se.elberix.flow.shared.SCROLL_STATE") ?? false)
            _scrollState = Actually.Yes(savedInstanceState.GetParcelable("se.elberix.flow.shared.SCROLL_STATE") as IParcelable);

         base.OnViewStateRestored(savedInstanceState);
      }

      public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
      {
         // The inbox id is searched for in this order: this fragment's arguments, the parent
         // fragment's arguments, then the activity's intent extras. If none has it, the throw
         // below ends creation.
         var maybeInboxId = Arguments?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ?? Actually.No<Guid>();
         if (maybeInboxId.IsNone())
            maybeInboxId = ParentFragment?.Arguments?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ?? Actually.No<Guid>();
         if (maybeInboxId.IsNone())
            maybeInboxId = Activity?.Intent?.Extras?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ?? Actually.No<Guid>();

         maybeInboxId.Switch(inboxId => _inboxId = inboxId,
                    () => { throw new Framework.ProgrammerSanityException("Inbox ID was not in intent or arguments bundle"); });

         // The theme style is applied before inflating so the layout picks up the inbox styling.
         Context.Theme.ApplyStyle(Resource.Style.AppTheme_InboxFragment, true);
         var layout = inflater.Inflate(Resource.Layout.Fragment_Inbox, null);
         _bag = new ViewDisposalBag(layout);

         // Only the full-screen case takes over the activity's action bar; in a dialog the
         // toolbar's own menu is inflated in Initialize.
         if (ParentFragment is not InboxDialogFragment)
         {
            HasOptionsMenu = true;
            (Activity as AppCompatActivity)?.SetSupportActionBar(this.View<Toolbar>(Resource.Id.inboxToolbar));
            (Activity as AppCompatActivity)?.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            (Activity as AppCompatActivity)?.SupportActionBar.SetDefaultDisplayHomeAsUpEnabled(true);
         }

         InboxRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
         // Injection comes after the bag exists because Inject looks up views through it when
         // building the dialog overlay.
         ViewInjector.Instance.Inject(_inboxId, this);
         _beingCreated = true;

         return layout;
      }

      public override void OnResume()
      {
         base.OnResume();

         // Coming back from an execution: the flag is always cleared, but the menu is reloaded
         // only when the status provider reports online.
         if (_transitionToExecution && _progressOverlay != null)
         {
            _transitionToExecution = false;
            if (_onlinessStatusProvider?.IsOnline() ?? false) _presenter.OnReloadMenu.InLoadMask(_progressOverlay).Run();
         }
         else if (_presenter.IsReloading() && _progressOverlay != null)
         {
            // A reload still in progress keeps the overlay visible until the next Started call
            // runs this hide action.
            _extraReloadAction = Actually.Yes(new Action(_progressOverlay.Hide));
            _progressOverlay.Show();
         }

         if (!_beingCreated) _presenter.OnChangeViewState.Start(GetCurrentViewState());
         else _beingCreated = false;
      }

      private void CreateOptionsMenu(IMenu menu, Color textColor, Toolbar toolbar)
      {
         toolbar.SetTitleTextColor(textColor);

         using (var inboxSearchItem = menu.FindItem(Resource.Id.inboxSearchField))
         {
            _searchView = (SearchView)inboxSearchItem.ActionView;
            // Outside a dialog the search view may expand across the whole toolbar width.
            if (ParentFragment is not InboxDialogFragment) _searchView.MaxWidth = int.MaxValue;
            // Typing only reacts when the text becomes empty, which clears the filter; a non-empty
            // filter is applied only on submit.
            _searchView.SetOnQueryTextListener(new QueryTextListener(QueryTextChangeHandler: text =>
            {
               // This hack is neccessary only because of a bug not being fixed, see
               // https://issuetracker.google.com/issues/36967268?pli=1#c11
               if (string.IsNullOrEmpty(text)) QueryTextChangeHandler(string.Empty);
            },
            QuerySubmitHandler: QueryTextChangeHandler));

            _searchView.SetOnCloseListener(new CloseActionListener(() => QueryTextChangeHandler(string.Empty)));

            _searchView.SetSearchViewAppropriateColor(_bannerColor, _colorMixer);
         }

         using (var calendarItem = menu.FindItem(Resource.Id.inboxCalendarToggle))
         {
            using (var calendar = (ViewGroup)calendarItem.ActionView)
            {
               using (var calendarIconImage = calendar.FindViewById<ImageView>(Resource.Id.custom_calendar_iconimageview))
               {
                  calendarIconImage.SetColorFilter(textColor, PorterDuff.Mode.SrcIn);

                  // Toggling the calendar pushes the new selected day in the view state, and
                  // scrolls to the top when the calendar is shown so it is visible.
                  calendar.SetOnClickListener(new ActionClickListener(() =>
                  {
                     _inboxAdapter.ToggleCalendar();
                     UpdateViewState();
                     if (_inboxAdapter.IsCalendarVisible) InboxRecyclerView.SmoothScrollToTop();
                  }));

                  // Navigation clicks go to OnClick, which performs a back press.
                  toolbar.SetNavigationOnClickListener(this);
               }
            }
         }
      }

      public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
      {
         Activity.MenuInflater.Inflate(ResourceMenu, menu);

         var toolbar = this.View<Toolbar>(Resource.Id.inboxToolbar);
         var textColor = GetTextColor();
         CreateOptionsMenu(menu, textColor, toolbar);

         if (ParentFragment is not InboxDialogFragment)
         {
            // The navigation button is taken as the toolbar's first child and tinted to match the
            // title text.
            using (var navigationButton = (AppCompatImageButton)((ViewGroup)toolbar).GetChildAt(0))
            {
               navigationButton.SetColorFilter(textColor, PorterDuff.Mode.SrcIn);
            }
         }
      }

      private Color GetTextColor() => _colorMixer.CreateTextColor(_bannerColor).ToAndroidColor();

      /// <summary>
      /// _searchFilter only suppresses repeats; the state sent reads the query from the search
      /// view. Submitting "abc" twice sends state once, and the second call returns early.
      /// </summary>
      private void QueryTextChangeHandler(string text)
      {
         if (_searchFilter == text) return;
         UpdateViewState();
         _searchFilter = text;
      }

      public void Inject(IInboxPresenter presenter, IIconResolver iconResolver, IInboxStrings strings, IColorMixer colorMixer,
         IOnlinenessStatusProvider onlinenessStatusProvider)
      {
         // The unenroller is kept so OnDestroy can detach this view from the presenter.
         _presenterUnenroller.Put(presenter.Enrol(this));
         _onlinessStatusProvider = onlinenessStatusProvider;
         _presenter = presenter;
         _iconResolver = iconResolver;
         _strings = strings;
         _colorMixer = colorMixer;

         // A dialog gets its own overlay over inboxFrameWrapper; otherwise the activity's shared
         // overlay is used, which requires the activity to be a LoggedInActivity.
         if (ParentFragment is InboxDialogFragment parent)
            _progressOverlay = new DialogFragmentProgressOverlay(parent.Dialog.LayoutInflater,
               this.View<ViewGroup>(Resource.Id.inboxFrameWrapper), 0);
         else
            _progressOverlay = ((LoggedInActivity)Activity).ProgressOverlay;

         // Started last, so the overlay used by later InLoadMask calls is already set.
         _presenter.OnInitialize.Start();
      }

      public void Initialize(string inboxTitle, ColorCode bannerColor)
      {
         _bannerColor = bannerColor;

         var toolbar = this.View<Toolbar>(Resource.Id.inboxToolbar);
         toolbar.SetBackgroundColor(bannerColor.ToAndroidColor());

         // _bannerColor must be set before this point because GetTextColor reads it when tinting
         // the dialog toolbar's menu.
         if (ParentFragment is InboxDialogFragment)
         {
            toolbar.InflateMenu(ResourceMenu);
            CreateOptionsMenu(toolbar.Menu, GetTextColor(), toolbar);
            toolbar.Title = inboxTitle;
         }
         else
         {
            Activity.Title = inboxTitle;
         }

         _presenter.OnStarted.InLoadMask(_progressOverlay).Run();
      }

      public void Started(IInboxSavedStateProvider viewStateProvider, IReadOnlyList<IEither<InboxTask, InboxCategory>> items,
         ITaskCalendarInfo taskCalendarInfo)
      {
         InitializeFromSavedState(viewStateProvider.Get(), items, taskCalendarInfo);
         _extraReloadAction.IfSome(action =>
         {
            action();
            _extraReloadAction = Actually.No<Action>();
         });
      }

      private void InitializeFromSavedState(InboxViewState viewState, IReadOnlyList<IEither<InboxTask, InboxCategory>> items,
         ITaskCalendarInfo taskCalendarInfo)
      {
         // The calendar starts visible only when the saved state has a date; the selected day is
         // that date, or today when no date is saved.
         _inboxAdapter = new(
            items, 
            viewState.ForDate.IsSome(),
            viewState.ForDate.Select(date => date.Date).Otherwise(DateTime.Now), 
            _iconResolver, this, taskCalendarInfo, this, _strings, new ColorMixer());

         InboxRecyclerView.SetAdapter(_inboxAdapter.ToRealAdapter());
         // Restoring scroll only works after the adapter is attached, since the layout manager
         // needs items to position.
         _scrollState.IfSome(state => InboxRecyclerView.GetLayoutManager().OnRestoreInstanceState(state));

         _inboxSorterControl = this.View<InboxSorterControl>(Resource.Id.inboxSortControl);
         _inboxSorterControl.Initialize(_strings, viewState.SortMode, UpdateViewState);

         // Restoring search needs _searchView, which is set when the options menu is created.
         viewState.Search.IfSome(RestoreSearch);
      }

      private void RestoreSearch(string text)
      {
         _searchFilter = text;
         // SetQuery with submit reaches QueryTextChangeHandler, but _searchFilter already equals
         // the text, so no view state is re-sent during restore.
         _searchView.Iconified = false;
         _searchView.SetQuery(text, true);
      }

      /// <summary>
      /// A null or empty query counts as no search.
      /// </summary>
      private IMaybe<string> GetCurrentSearch() => Actually.IfNotNullOrEmpty(_searchView?.Query)
         .Then(() => _searchView.Query);

      private InboxViewState GetCurrentViewState() => new(
         _inboxSorterControl.GetCurrentSortMode(),
         GetCurrentSearch(),
         _inboxAdapter.SelectedDay);

      private void UpdateViewState() => _presenter.OnChangeViewState.Start(GetCurrentViewState());

      public void TransitionToExecutionView(Guid executionId)
      {
         var intent = new Intent(Context, typeof(ExecutionActivity));

         intent.PutExtras(new BundleBuilder()
            .WithGuid(HomeViewBundleKeys.ExecutionIdKey, executionId)
            .WithGuid(HomeViewBundleKeys.InboxIdKey, _inboxId)
            .Build());

         // The flag is set before starting the activity so it is captured if this fragment saves
         // state while the execution view is open.
         _transitionToExecution = true;
         Activity.StartActivity(intent);
      }

      public void CloseInbox() => Activity.OnBackPressed();

      public void TransitionToLoginView()
      {
      }

      public void UpdateItems(IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo) =>
         _inboxAdapter.ReplaceItems(items, taskCalendarInfo);

      public void WorkflowClicked(Workflow workflow)
      {
      }

      public void OnDaySelectedChanged(DateTime date)
      {
         UpdateViewState();
      }

      /// <summary>
      /// Views and the sorter's bag are disposed first; the presenter is unenrolled last, after the
      /// base teardown.
      /// </summary>
      public override void OnDestroy()
      {
         _bag?.Dispose();
         _inboxSorterControl?.DisposeBag();

         base.OnDestroy();
         _presenterUnenroller.Do(u => u.Unenrol());
      }

      public void InboxTaskClicked(InboxTask inboxTask) => _presenter.OnStartItem.InLoadMask(_progressOverlay).Run(inboxTask);

      public void OnClick(View v) => Activity.OnBackPressed(); // This to handle dialog fragment back button

      /// <summary>
      /// Guards view lookups after the bag has been disposed in OnDestroy.
      /// </summary>
      private bool IsBagAvailable() => _bag != null && !_bag.IsDestroyed();
      public TView View<TView>(int id) where TView : View => _bag.View<TView>(id);
      private RecyclerView InboxRecyclerView => this.RecyclerView(Resource.Id.inboxRecyclerView);
   }
}
