/*
 * Runs the phone inbox screen. It rebuilds a header recycler from the view model's items whenever
 * the collection changes or the search text changes. ReloadInbox decides what is shown: an
 * optional calendar-filter header row, then either all items, the items matching the search term,
 * or a single "no matches" header. Tapping the search bar enters search mode, which focuses it,
 * shows the keyboard and hides the top bar. SearchDone reverses this. A popup menu on the date
 * filter button changes the view model's SortedBy.
 */
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.MvvmCross;
using System.Collections.Generic;
using System.Collections.Specialized;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Android.Views
{
    /// <summary>
    /// Because orientation and screen size changes are declared here, rotation does not recreate
    /// the activity, and OnCreate's setup runs once per instance.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Holo.Light"
        , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [MvxViewFor(typeof(InboxViewModel))]
    public class InboxPhoneView : BaseActivity
    {
        private HeaderRecyclerView inboxRecyclerView;
        private EditText searchBar;
        private Translations translations;
        /// <summary>
        /// Set on every text change. Blank or whitespace values mean no filtering.
        /// </summary>
        public string SearchTerm { get; set; }

        public new InboxViewModel ViewModel
        {
            get { return (InboxViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void OnViewModelSet()
        {
            // OnCreate looks up views after base.OnCreate, so it relies on this layout already
            // being set.
            SetContentView(Resource.Layout.InboxView);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            translations = App.Instance.State.RuntimeSession.FlowSession.Translations;

            inboxRecyclerView = FindViewById<HeaderRecyclerView>(Resource.Id.inbox_recyclerView);

            var templateSelector = new InboxItemTemplateSelector();
            // setup the adapter for recyclerView
            HeaderRecyclerViewAdapter adapter = new HeaderRecyclerViewAdapter((IMvxAndroidBindingContext)BindingContext, templateSelector, inboxRecyclerView);

            inboxRecyclerView.SetAdapter(adapter);

            var layoutManager = new LinearLayoutManager(this);
            inboxRecyclerView.SetLayoutManager(layoutManager);

            // The list is filled once before subscribing, so it shows current items even if no
            // collection change ever arrives.
            ReloadInbox();

            // This subscription is removed in OnDestroy.
            ViewModel.Items.CollectionChanged += Items_CollectionChanged;

            this.DoById<RadioButton>(Resource.Id.inbox_dateFilter, inboxDateFilterButton =>
            {
                inboxDateFilterButton.Click += OpenDateFilterDialog;
            });            


            searchBar = FindViewById<EditText>(Resource.Id.inbox_searchBar);

            searchBar.TextChanged += SearchTextChanged;
         
            // The bar is made visible only when there are more than 3 items, for example 4. This
            // is checked once at creation, and otherwise the layout's visibility stays.
            if (ViewModel.ItemsCount > 3)
            {
                searchBar.Visibility = ViewStates.Visible;
            }

            // With touch-mode focus off, the first tap raises Click instead of focusing the field,
            // which lets SearchBar_Click switch into search mode.
            searchBar.FocusableInTouchMode = false;

            searchBar.Click += SearchBar_Click;
            searchBar.ImeOptions = ImeAction.Search;
            searchBar.SetSingleLine(true);
            // The keyboard's Search key ends the search the same way as tapping the focused bar.
            searchBar.EditorAction += SearchBar_EditorAction;

            searchBar.Hint = translations.Search;
        }

        public override void OnBackPressed()
        {
            // The view model is killed before back navigation finishes the activity.
            ViewModel.Kill();
          
            base.OnBackPressed();
        }

        private void SearchBar_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {

            if (e.ActionId == ImeAction.Search)
            {
                SearchDone();
            }
        }

        private void SearchBar_Click(object sender, System.EventArgs e)
        {
            // The first tap enables focus, shows the keyboard and hides the top bar. A tap while
            // the bar is focused ends the search instead.
            if (!searchBar.IsFocused)
            {
                searchBar.FocusableInTouchMode = true;
                searchBar.RequestFocus(FocusSearchDirection.Forward);

                InputMethodManager inputMethodManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);

                if (this.CurrentFocus != null)
                {
                    inputMethodManager.ShowSoftInput(searchBar, ShowFlags.Forced);
                }

                ToogleTopBarVisibility(ViewStates.Gone);
            }
            else
            {
                SearchDone();
            }
        }

        private void SearchDone()
        {
            // Making the bar unfocusable drops its focus, so the next tap goes through the first
            // branch of SearchBar_Click again.
            searchBar.Focusable = false;

            InputMethodManager imm = (InputMethodManager)GetSystemService("input_method");
            // The keyboard is hidden using the focused view's window token. With nothing focused,
            // only the top bar is restored.
            var temp = this.CurrentFocus;
            if (temp != null)
            {
                imm.HideSoftInputFromWindow(temp.WindowToken, HideSoftInputFlags.None);
            }

            ToogleTopBarVisibility(ViewStates.Visible);
        }

        private void ToogleTopBarVisibility(ViewStates viewState)
        {
            // Each top bar element gets the same visibility, so search mode hides all of them and
            // SearchDone shows them again.
            this.DoById<View>(Resource.Id.item_activation_imageView, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.inbox_titleView, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.inbox_imageView_filter, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.inbox_radiogroup_filter, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.inbox_dateFilter, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.inbox_imageview_calendar, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.inbox_textview_filter, iconView => { iconView.Visibility = viewState; });
            this.DoById<View>(Resource.Id.item_about_button, iconView => { iconView.Visibility = viewState; });
        }

        private void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke rebuilds the whole list. The term stays applied after SearchDone
            // until the text is cleared.
            SearchTerm = e.Text.ToString();
            ReloadInbox();
        }

        protected override void OnDestroy()
        {
            ViewModel.Items.CollectionChanged -= Items_CollectionChanged;

            inboxRecyclerView?.Dispose();
            searchBar?.Dispose();
            
            base.OnDestroy();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When sorting is back at the default, the filter radio group is unchecked before the
            // list is rebuilt.
            if (ViewModel.IsSortedByDefault)
            {
                ResetSelection();
            }
            
            ReloadInbox();
        }

        private void ResetSelection()
        {
            this.DoById<RadioGroup>(Resource.Id.inbox_radiogroup_filter, iconView => { iconView.ClearCheck(); }, true);
        }

        private void OpenDateFilterDialog(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;

            // The popup is anchored to the tapped date radio button, and its titles are replaced
            // with translated strings.
            var popup = new PopupMenu(this, radioButton);

            popup.MenuInflater.Inflate(Resource.Menu.InboxSortMenu, popup.Menu);

            var dateOption = popup.Menu.FindItem(Resource.Id.DateOption);
            dateOption.SetTitle(translations.Date);

            var calendarOption = popup.Menu.FindItem(Resource.Id.CalendarOption);
            calendarOption.SetTitle(translations.Calendar);

            popup.Show();

            popup.MenuItemClick += Popup_MenuItemClick;
        }

        private void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Repeated Date picks cycle DateDesc → DateAsc → Date → DateDesc. Any state that is
            // neither descending nor ascending starts at DateDesc.
            if (e.Item.ItemId == Resource.Id.DateOption)
            {
                if (ViewModel.IsSortedByDateDesc)
                {
                    ViewModel.SortedBy = InboxSortedBy.DateAsc;
                }
                else if (ViewModel.IsSortedByDateAsc)
                {
                    ViewModel.SortedBy = InboxSortedBy.Date;
                }
                else
                {
                    ViewModel.SortedBy = InboxSortedBy.DateDesc;
                }
            }
            else
            {
                if (e.Item.ItemId == Resource.Id.CalendarOption)
                {
                    // The calendar option switches to single-date sorting, which makes ReloadInbox
                    // add the calendar header. Other menu ids change nothing.
                    ViewModel.SortedBy = InboxSortedBy.SingleDate;
                }
            }
        }

        private void ReloadInbox()
        {
            var itemSourceWithHeaders = new List<object>();

            // Display the header message, filter has been applied
            if (ViewModel.IsSortedBySingleDate)
            {
                itemSourceWithHeaders.Add(new InboxFilterCalendarViewModel(ViewModel, ViewModel.TimeStamps));
            }

            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                // Both sides are upper-cased invariantly, so matching ignores case. For example,
                // "inv" matches a title of "Invoice".
                var searchTerm = SearchTerm.ToUpperInvariant();
                // Items match on title or description, and null fields are skipped. The query is
                // deferred, so it runs once for Any and again for AddRange.
                var filteredItems = ViewModel.Items.Where(item => (item.Title != null && item.Title.ToUpperInvariant().Contains(searchTerm)
                                                                   || (item.Description != null && item.Description.ToUpperInvariant().Contains(searchTerm))));

                if (filteredItems.Any())
                {
                    itemSourceWithHeaders.AddRange(filteredItems);
                }
                else
                {
                    // With no match, a single header row replaces the items, so the list never
                    // ends up empty while a term is set.
                    itemSourceWithHeaders.Add(new InboxHeaderViewModel { HeaderText = translations.NoMatches });
                }
            }
            else
            {
                itemSourceWithHeaders.AddRange(ViewModel.Items);
            }

            HeaderRecyclerViewAdapter adapter = (HeaderRecyclerViewAdapter)inboxRecyclerView.GetAdapter();

            adapter.UpdateItemSource(itemSourceWithHeaders);
        }
    }
}
