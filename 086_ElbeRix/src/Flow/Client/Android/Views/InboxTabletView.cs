/*
 * Shows the inbox as a tablet overlay fragment: a recycler view on a grid whose column count
 * follows the screen width. Its items come from a list that ReloadInbox rebuilds from the view
 * model when the view is created, when the view model's items change and when the search text
 * changes. A search box owned by the host activity filters that list by title or description, and
 * it hides the top bar while it is being edited. A date popup changes the view model's sort order.
 * Tapping the border removes the fragment and may trigger a reload of menus and executions.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using System;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using System.Linq;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using ElbeRix.Flow.Client.Android.Helpers;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using System.Collections.Specialized;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Android.Views
{
    public class InboxTabletView : MvxFragment
    {
        private HeaderRecyclerView inboxRecyclerView;
        GridLayoutManager layoutManager;
        /// <summary>
        /// Kept so ReloadInbox can hand it each rebuilt list; it decides how many columns each
        /// position spans, using the same template selector as the adapter.
        /// </summary>
        private HeaderRecyclerViewSpanSizeLookup spanSizeLookup;

        /// <summary>
        /// Current search text. ReloadInbox filters on it, and null or whitespace shows every item.
        /// </summary>
        public string SearchTerm { get; set; }
        private EditText searchBar;
        private ElbeRix.Flow.Strings.Translations translations;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates through MvvmCross so the layout's bindings attach. No parent is passed, so
            // the root is returned unattached for the fragment to add.
            return this.BindingInflate(Resource.Layout.inbox_tablet, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Supplies the popup titles and the no-match header text used later.
            translations = Flow.Client.MvvmCross.App.Instance.State.RuntimeSession.FlowSession.Translations;
            var relContainer = view.FindViewById<RelativeLayout>(Resource.Id.RelativeContainer);
            // Subscribing makes the container clickable, so taps on it are consumed by the empty
            // handler instead of reaching views behind it.
            relContainer.Click += Container_Click;
            relContainer.BringToFront();
            relContainer.Dispose();

            var border = view.FindViewById(Resource.Id.fragment_border);
            border.Click += Border_Click;
            border.Dispose();

            var dateRadioButton = view.FindViewById<RadioButton>(Resource.Id.DateRadioButton);
            dateRadioButton.Click += OpenDateFilterDialog;
            dateRadioButton.Dispose();

            // Get our recyclerview, manager, adapter and hookup our menu items...
            this.inboxRecyclerView = this.View.FindViewById<HeaderRecyclerView>(Resource.Id.rvInbox);
            var templateSelector = new InboxItemTemplateSelector();
            // The adapter and the span lookup share one template selector, so a position's view
            // type and its span agree.
            var adapter = new HeaderRecyclerViewAdapter((IMvxAndroidBindingContext)this.BindingContext,templateSelector,this.inboxRecyclerView);
            this.inboxRecyclerView.SetAdapter(adapter);
            
            layoutManager = new GridLayoutManager(this.View.Context, 2);
            // Starts on the adapter's initial source; ReloadInbox replaces it with the same list
            // it gives the adapter.
            spanSizeLookup = new ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView.HeaderRecyclerViewSpanSizeLookup(layoutManager,adapter.ItemsSource,templateSelector);
            layoutManager.SetSpanSizeLookup(spanSizeLookup);
            this.inboxRecyclerView.SetLayoutManager(layoutManager);
            this.inboxRecyclerView.AddItemDecoration(new HeaderRecyclerViewSpacingDecorator(10, 10, 10, 10));
            // Overrides the two columns set above with a width-based count. It also sets the
            // container margins, so it must run after layoutManager exists.
            RecalculateLayout();
      
            // Fills the list once before the collection subscription below exists; later changes
            // arrive through Items_CollectionChanged.
            this.ReloadInbox();

            var viewModel = (InboxViewModel)this.ViewModel;
            // Unhooked in OnDestroy; otherwise the view model would keep calling into a destroyed
            // fragment.
            viewModel.Items.CollectionChanged += Items_CollectionChanged;

            // The search box lives in the activity layout, not in this fragment's view.
            searchBar = this.Activity.FindViewById<EditText>(Resource.Id.SearchEditText);
            searchBar.TextChanged += SearchTextChanged;

            var vm = (InboxViewModel)this.ViewModel;
            // The box is shown only for more than three items; otherwise it keeps whatever
            // visibility the layout gives it.
            if (vm.ItemsCount > 3)
            {
                searchBar.Visibility = ViewStates.Visible;
            }

            // While not focusable in touch mode, a tap raises Click instead of focusing the box,
            // which lets SearchBar_Click decide between starting and ending a search.
            searchBar.FocusableInTouchMode = false;
            searchBar.Click += SearchBar_Click;
            // Done with a single line makes the keyboard's action key end the search through
            // SearchBar_EditorAction.
            searchBar.ImeOptions = ImeAction.Done;
            searchBar.SetSingleLine(true);
            searchBar.EditorAction += SearchBar_EditorAction;
        }

        void Container_Click(object sender, EventArgs e)
        {
        }

        void SearchBar_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                SearchDone();
            }
        }

        void SearchBar_Click(object sender, EventArgs e)
        {
            // The first tap enters search mode: it focuses the box, shows the keyboard and hides
            // the top bar. A tap while focused ends it through SearchDone.
            if (!searchBar.IsFocused)
            {
                searchBar.FocusableInTouchMode = true;
                searchBar.RequestFocus(FocusSearchDirection.Forward);
                
                var imm = (InputMethodManager)this.Activity.GetSystemService(global::Android.Content.Context.InputMethodService);
                View focused = Activity.CurrentFocus;
                if (focused != null)
                {
                    // The keyboard is forced open only when the activity reports a focused view.
                    imm.ShowSoftInput(this.searchBar, ShowFlags.Forced);
                }

                ToogleTopBarVisibility(ViewStates.Gone);

            }
            else
            {
                SearchDone();
            }
        }

        void SearchDone()
        {
            // Dropping focusability takes focus away, so the next tap takes the unfocused branch
            // of SearchBar_Click again.
            searchBar.Focusable = false;
            var imm = (InputMethodManager)this.Activity.GetSystemService(global::Android.Content.Context.InputMethodService);
            View focused = Activity.CurrentFocus;
            if (focused != null)
            {
                imm.HideSoftInputFromWindow(focused.WindowToken, 0);
            }
            ToogleTopBarVisibility(ViewStates.Visible);
        }

        void ToogleTopBarVisibility(ViewStates viewState)
        {
            // Applies one visibility to every header element, so search can take over the top bar
            // and later give it back.
            this.Activity.DoById<View>(Resource.Id.HomeIcon, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.HomeIconText, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.SearchIcon, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.SortRadioGroup, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.DateRadioButton, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.HeaderLayout, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.TopBarLayout, iconView => iconView.Visibility = viewState);
            this.Activity.DoById<View>(Resource.Id.BackImage, iconView => iconView.Visibility = viewState);
        }

        void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke rebuilds the displayed list.
            SearchTerm = e.Text.ToString();
            ReloadInbox();
        }

        public override void OnDestroy()
        {
            // Unhook our observer...
            var viewModel = (InboxViewModel)this.ViewModel;
            viewModel.Items.CollectionChanged -= Items_CollectionChanged;
            // Disposal is null-conditional because OnViewCreated may not have run.
            this.inboxRecyclerView?.Dispose();
            if (this.searchBar != null)
            {
                this.searchBar.TextChanged -= SearchTextChanged;
                this.searchBar.Click -= SearchBar_Click;
                this.searchBar.EditorAction -= SearchBar_EditorAction;
            }
            this.searchBar?.Dispose();
            base.OnDestroy();
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            RecalculateLayout();
        }

        private void Border_Click(object sender, EventArgs e)
        {
            // Should not be here in tablet mode...
            FlowApplication.IsPresentingTabletInbox = false;

            // Dispose of our viewmodel...
            var viewModel = (InboxViewModel)this.ViewModel;
            // The view model is killed before the fragment is removed, so nothing works on it
            // after the view is gone.
            viewModel.Kill();

            // We can dispose of ourselves now...
            this.FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();

            var homeView = (HomeView)this.Activity;

            // Refresh menus and exections when closing inbox if correct settings are enabled
            var service = Cirrious.CrossCore.Mvx.Resolve<Flow.Client.MvvmCross.Services.Interfaces.IConnectivityService>();
            var syncSettingsService = Cirrious.CrossCore.Mvx.Resolve<Flow.Client.MvvmCross.Services.Interfaces.ISyncSettingsService>();
            // Menus and executions are reloaded only when the device is connected, automatic
            // updates are enabled and the command can run.
            if (service.IsConnected() && syncSettingsService.ShouldUpdateAutomatically())
            {
                if (homeView.ViewModel.ReloadMenusAndExecutionsCommand.CanExecute())
                {
                    homeView.ViewModel.ReloadMenusAndExecutionsCommand.Execute();
                }
            }
        }

        void OpenDateFilterDialog(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;
            // A new popup is built on each tap, anchored to the tapped radio button, with
            // translated titles.
            var popup = new PopupMenu(this.Activity, radioButton);
            popup.MenuInflater.Inflate(Resource.Menu.inbox_popup_menu, popup.Menu);

            var dateOption = popup.Menu.FindItem(Resource.Id.popup_menu_date);
            dateOption.SetTitle(translations.Date);

            var calendarOption = popup.Menu.FindItem(Resource.Id.popup_menu_calendar);
            calendarOption.SetTitle(translations.Calendar);

            popup.Show();

            // The handler is attached to this popup only, so it does not stack across openings.
            popup.MenuItemClick += Popup_MenuItemClick1;

        }
        void Popup_MenuItemClick1(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            var viewModel = (InboxViewModel)this.ViewModel;

            if (e.Item.ItemId == Resource.Id.popup_menu_date)
            {
                // Repeated picks of the date entry cycle the sort order: with neither date flag
                // set it becomes Date, ascending becomes DateDesc, and descending returns to
                // Default.
                if (viewModel.IsSortedByDateDesc)
                {
                    viewModel.SortedBy = InboxSortedBy.Default;
                }
                else if (viewModel.IsSortedByDateAsc)
                {
                    viewModel.SortedBy = InboxSortedBy.DateDesc;
                }
                else
                {
                    viewModel.SortedBy = InboxSortedBy.Date;
                }
            }
            else if (e.Item.ItemId == Resource.Id.popup_menu_calendar)
            {
                // The calendar entry switches to single-date selection, which makes ReloadInbox
                // prepend the calendar item.
                viewModel.SortedBy = InboxSortedBy.DateSelected;
            }
        }

        void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var viewModel = (InboxViewModel)this.ViewModel;

            // Clear selection in the filter group...
            if (viewModel.IsSortedByDefault)
            {
                this.ResetSelection();
            }
            this.ReloadInbox();
        }

        void ResetSelection()
        {
            this.Activity.DoById<RadioGroup>(Resource.Id.SortRadioGroup, iconView => iconView.ClearCheck(), true);
        }

        void ReloadInbox()
        {
            // Build up our collection to display...
            var viewModel = (InboxViewModel)this.ViewModel;

            // Grab our items to display...
            var itemsToDisplay = new List<object>();

            // The calendar filter, when present, is always position 0, ahead of any items or the
            // no-match header.
            if (viewModel.IsSortedBySingleDate)
            {
                var filterCalendar = new ElbeRix.Flow.Client.MvvmCross.ViewModels.Home.InboxFilterCalendarViewModel(viewModel, viewModel.TimeStamps);
                itemsToDisplay.Add(filterCalendar);
            }
            if (!String.IsNullOrWhiteSpace(SearchTerm))
            {
                // Both sides are upper-cased invariantly, so matching ignores case. For example,
                // "inv" becomes "INV" and matches a title "Invoice".
                var searchTerm = SearchTerm.ToUpperInvariant();
                var matchingItems = viewModel.Items.Where(item => item.Title.ToUpperInvariant().Contains(searchTerm) || item.Description.ToUpperInvariant().Contains(searchTerm));
                if (matchingItems.Any())
                {
                    itemsToDisplay.AddRange(matchingItems);
                }
                else
                {
                    // An empty search result shows one header saying nothing matched instead of an
                    // empty grid.
                    itemsToDisplay.Add(new InboxHeaderViewModel()
                    {
                        HeaderText = translations.NoMatches
                    });
                }
            }
            else
            {
                itemsToDisplay.AddRange(viewModel.Items);
            }

            var adapter = (HeaderRecyclerViewAdapter)inboxRecyclerView.GetAdapter();
            // The adapter and the span lookup get the same list, so span sizes line up with
            // adapter positions.
            adapter.UpdateItemSource(itemsToDisplay);
            spanSizeLookup.SetItemsSource(itemsToDisplay);
        }

        void RecalculateLayout()
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            this.Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            // Converts pixels to density-independent units. For example, 2560 px at density 2
            // gives 1280 dp, which yields three columns; 1600 px at density 2 gives 800 dp and two
            // columns.
            float dpWidth = displayMetrics.WidthPixels / displayMetrics.Density;
            if (dpWidth >= 1200)
            {
                layoutManager.SpanCount = 3;
            }
            else if (dpWidth >= 800)
            {
                layoutManager.SpanCount = 2;
            }
            else
            {
                layoutManager.SpanCount = 1;
            }

            // Margins are 10% of the width on the sides and 5% of the height at top and bottom. A
            // 2560×1600 px screen gives 256 px and 80 px.
            int marginX = (int)(displayMetrics.WidthPixels * 0.10f);
            int marginY = (int)(displayMetrics.HeightPixels * 0.05f);

            var relativeLayout = this.View.FindViewById<RelativeLayout>(Resource.Id.RelativeContainer);
            var layoutParameters = (FrameLayout.LayoutParams)relativeLayout.LayoutParameters;
            layoutParameters.SetMargins(marginX, marginY, marginX, marginY);
            relativeLayout.Dispose();
        }
    }
}
