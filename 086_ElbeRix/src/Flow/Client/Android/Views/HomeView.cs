/*
 * Shows the home screen as three tabs over one list, holding workflow groups, ongoing executions
 * and history from HomeViewModel. Setting SelectedTab restyles the tab buttons and calls
 * ReloadWorkflowList, which copies the chosen collection into list and gives listView a new
 * adapter. The same reload follows attachment to the window, resume after RefreshExecutionInfos,
 * menu commands, MenuChanged and deletions. listView carries a header at position 0, so the
 * context menu handlers shift positions back by one when offering to remove an execution, and they
 * ask first when tasks are pending. OnViewModelSet has to run first, since it finds the views and
 * selects the first tab.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Environment = System.Environment;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views
{
    [Activity(Label = "Flow", Theme = "@android:style/Theme.Holo.Light")]
    [MvxViewFor(typeof(HomeViewModel))]
    public class HomeView : BaseActivity
    {
        /// <summary>
        /// None leaves every tab unhighlighted and the list empty.
        /// </summary>
        public enum SelectedTabType
        {
            None,
            NewWorkflows,
            OngoingWorkflows,
            HistoricalWorkflows
        }

        private ImageView newWorkflowsIconImageView;
        private TextView ongoingWorkflowsCounterTextView;
        private ImageView historicalWorkflowsIconImageView;

        private TextView newWorkflowsLabelTextView;
        private TextView ongoingWorkflowsLabelTextView;
        private TextView historicalWorkflowsLabelTextView;

        /// <summary>
        /// Tint for the selected tab's icon. The ongoing tab has no icon and is highlighted through
        /// text colour instead.
        /// </summary>
        private ColorFilter selectedTabImageColorFilter;

        private MvxListView2 listView;

        public new HomeViewModel ViewModel
        {
            get { return (HomeViewModel) base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Builds a new list and a new adapter on each call instead of changing the existing
        /// adapter's items. The context menu handlers index into list, so it must match what is
        /// shown. This needs listView and ViewModel, which are both ready only after
        /// OnViewModelSet.
        /// </summary>
        private void ReloadWorkflowList()
        {
            list = new List<object>();
            switch (SelectedTab)
            {
                case SelectedTabType.NewWorkflows:
                    list.AddRange(ViewModel.WorkflowGroups);
                    break;
                case SelectedTabType.OngoingWorkflows:
                    list.AddRange(ViewModel.Executions);
                    break;
                case SelectedTabType.HistoricalWorkflows:
                    list.AddRange(ViewModel.History);
                    break;
            }
            listView.Adapter = new HomeViewListAdapter(this, (IMvxAndroidBindingContext)BindingContext){ItemsSource = list};
            // Registers listView so that a long press opens the menu built in OnCreateContextMenu.
            RegisterForContextMenu(listView);

            // A full garbage collection is forced after the old list and adapter are replaced.
            GC.Collect();
        }
        #region ContextMenu

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.listView)
            {
                var info = (AdapterView.AdapterContextMenuInfo) menuInfo;
                // Position 0 is the header view added in OnViewModelSet, so it gets no menu.
                // Position 3, for example, maps to list[2]. Entries that are not
                // ExecutionInfoViewModel leave the menu empty.
                if (info.Position > 0)
                {
                    //-1 because we have a header
                    var context =
                        list[info.Position - 1] as ExecutionInfoViewModel;
                    if (context != null)
                    {
                        menu.SetHeaderTitle(context.WorkflowName + Environment.NewLine + context.DisplayName);
                        // This is the only item added, and OnContextItemSelected does not check
                        // its id.
                        menu.Add(0, 0, 0, "Remove this execution");
                    }
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Uses the same header offset as above; the menu this handler serves is only built for
            // rows above position 0.
            var info = (AdapterView.AdapterContextMenuInfo) item.MenuInfo;
            //-1 because we have a header
            var selectedItem = list[info.Position - 1] as ExecutionInfoViewModel;
            if (selectedItem != null)
            {
                // An execution whose TasksStatus is not None needs confirmation first: Cancel does
                // nothing and OK deletes it. An execution with status None is deleted at once.
                if (selectedItem.TasksStatus != ElbeRix.Flow.Common.ExecutionInfo.TaskStatus.None)
                {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle("Remove: " + selectedItem.WorkflowName + Environment.NewLine +
                                     selectedItem.DisplayName);

                    builder.SetMessage("This execution has pending transactions, remove anyway?");
                    builder.SetNegativeButton("Cancel", (a, b) => { });
                    builder.SetPositiveButton("OK", (a, b) => { DeleteExecution(selectedItem); });

                    builder.Show();
                }
                else
                {
                    DeleteExecution(selectedItem);
                }
            }

            // Every item returns true, so the selection counts as handled.
            return true;
        }

        private void DeleteExecution(ExecutionInfoViewModel selectedItem)
        {
            // The command decides whether deletion is allowed; if it is not, there is no toast and
            // no reload. After a deletion the list is rebuilt so the row disappears.
            if (ViewModel.DeleteExecutionsCommand.CanExecute(selectedItem))
            {
                ViewModel.DeleteExecutionsCommand.Execute(selectedItem);
                Toast.MakeText(this,
                    string.Format("Removed excecution {0} ({1})", selectedItem.WorkflowName, selectedItem.DisplayName),
                    ToastLength.Short).Show();

                ReloadWorkflowList();
            }
        }

        #endregion

        private SelectedTabType selectedTab;

        /// <summary>
        /// The items behind the current adapter, rebuilt on every ReloadWorkflowList.
        /// </summary>
        private List<object> list;

        public SelectedTabType SelectedTab
        {
            get { return selectedTab; }
            set
            {
                // Stored first because ReloadWorkflowList, at the end of this setter, reads
                // SelectedTab to pick the collection.
                selectedTab = value;
                View selectedTabIcon = null;
                switch (value)
                {
                    
                    case SelectedTabType.NewWorkflows:
                        selectedTabIcon = FindViewById(Resource.Id.newButton);
                        break;
                    case SelectedTabType.OngoingWorkflows:
                        selectedTabIcon = FindViewById(Resource.Id.ongoingButton);
                        break;
                    case SelectedTabType.HistoricalWorkflows:
                        selectedTabIcon = FindViewById(Resource.Id.historicalButton);
                        break;
                }

                if (selectedTabIcon != null)
                {
                    int[] locationOnScreen = new int[2];
                    selectedTabIcon.GetLocationInWindow(locationOnScreen);
                    var x = locationOnScreen[0];
                    var screenX = locationOnScreen[0];
                    var centerX = selectedTabIcon.Width/2; 
                }
                // All three tabs are reset to the deselected look before the chosen one is
                // recoloured, and None stays deselected. These views are fields assigned in
                // OnViewModelSet, so this setter must not run before they are set.
                var deselectedTabColor = Color.ParseColor("#717171");

                var selectedTabColor = Color.ParseColor("#5491cd");
                newWorkflowsIconImageView.ClearColorFilter();
                newWorkflowsLabelTextView.SetTextColor(deselectedTabColor);

                ongoingWorkflowsLabelTextView.SetTextColor(deselectedTabColor);
                // The ongoing counter uses its own deselected colour, separate from the label
                // colour.
                ongoingWorkflowsCounterTextView.SetTextColor(Color.ParseColor("#606060"));

                historicalWorkflowsIconImageView.ClearColorFilter();
                historicalWorkflowsLabelTextView.SetTextColor(deselectedTabColor);

                global::Android.Util.Log.WriteLine(global::Android.Util.LogPriority.Debug, "HomeView", "SelectedTab");

                switch (value)
                {
                    case SelectedTabType.NewWorkflows:
                        newWorkflowsIconImageView.SetColorFilter(selectedTabImageColorFilter);
                        newWorkflowsLabelTextView.SetTextColor(selectedTabColor);
                        break;

                    // The ongoing tab shows a counter text instead of an icon, so both of its
                    // texts take the selected colour.
                    case SelectedTabType.OngoingWorkflows:
                        ongoingWorkflowsCounterTextView.SetTextColor(selectedTabColor);
                        ongoingWorkflowsLabelTextView.SetTextColor(selectedTabColor);
                        break;

                    case SelectedTabType.HistoricalWorkflows:
                        historicalWorkflowsIconImageView.SetColorFilter(selectedTabImageColorFilter);
                        historicalWorkflowsLabelTextView.SetTextColor(selectedTabColor);
                        break;
                }

                ReloadWorkflowList();
            }
        }

        public override void OnAttachedToWindow()
        {
            // Rebuilds the list each time the activity is attached to its window.
            ReloadWorkflowList();
            base.OnAttachedToWindow();
        }

        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            // The refresh is asynchronous and its continuation may run off the UI thread, so the
            // reload is posted with RunOnUiThread.
            ViewModel.RefreshExecutionInfos()
                .ContinueWith(x => RunOnUiThread(ReloadWorkflowList));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var actionBar = ActionBar;
            // The home icon and the title are both hidden, leaving the action bar to the menu
            // items.
            actionBar.SetDisplayShowHomeEnabled(false);
            actionBar.SetDisplayShowTitleEnabled(false);
            OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.stay1sec);
        }

        protected override void OnViewModelSet()
        {
            // Example: a medium-density screen gives 32 and an extra-high one gives 64. Any
            // density not listed, such as higher ones, gets 96.
            switch (Resources.DisplayMetrics.DensityDpi)

            {
                case DisplayMetricsDensity.Low:
                    ViewModel.ClientIconSize = 24;
                    break;
                case DisplayMetricsDensity.Medium:
                    ViewModel.ClientIconSize = 32;
                    break;
                case DisplayMetricsDensity.High:
                    ViewModel.ClientIconSize = 48;
                    break;
                case DisplayMetricsDensity.Xhigh:
                    ViewModel.ClientIconSize = 64;
                    break;
                default:
                    ViewModel.ClientIconSize = 96;
                    break;
            }
           

            SetContentView(Resource.Layout.HomeScreen);
            // Inflated with bindings and no parent; it becomes the list header further down.
            var barcodeBox = (FrameLayout) this.BindingInflate(Resource.Layout.HomeScreenTopNavigation, null);
            
            listView = FindViewById<MvxListView2>(Resource.Id.listView);

            Paint paint = new Paint();
            var actionBarHeight = ViewEx.DpToPx(this, 48);
            paint.SetShader(new LinearGradient(0, 0, 0, actionBarHeight, Color.ParseColor("#159dca"),
               Color.ParseColor("#04718f"), Shader.TileMode.Mirror));

            // Each tab button sets SelectedTab when clicked. The later FindViewById calls look the
            // buttons up again to reach their child views.
            using (var newWorkflowsButton = FindViewById(Resource.Id.newButton))
            {
                newWorkflowsButton.Click += (s, e) => SelectedTab = SelectedTabType.NewWorkflows;
            }

            using (var ongoingWorkflowsButton = FindViewById(Resource.Id.ongoingButton))
            {
                ongoingWorkflowsButton.Click += (s, e) => SelectedTab = SelectedTabType.OngoingWorkflows;
            }

            using (var historicalWorkflowsButton = FindViewById(Resource.Id.historicalButton))
            {
                historicalWorkflowsButton.Click += (s, e) => SelectedTab = SelectedTabType.HistoricalWorkflows;
            }

            // The same blue as the selected text colour with an alpha byte added. SrcAtop tints
            // only where the icon already has pixels.
            selectedTabImageColorFilter =
                new PorterDuffColorFilter(Color.ParseColor("#BB5491cd"), PorterDuff.Mode.SrcAtop);

            newWorkflowsIconImageView = FindViewById(Resource.Id.newButton).FindViewById<ImageView>(Resource.Id.img);
            // In the ongoing tab, the child with id img is a TextView holding a counter rather
            // than an image, and it gets the Oswald font from the assets.
            ongoingWorkflowsCounterTextView = FindViewById(Resource.Id.ongoingButton).FindViewById<TextView>(Resource.Id.img);

            ongoingWorkflowsCounterTextView.SetTypeface( Typeface.CreateFromAsset(this.Assets, "Oswald.ttf"),TypefaceStyle.Normal);

        
            historicalWorkflowsIconImageView = FindViewById(Resource.Id.historicalButton).FindViewById<ImageView>(Resource.Id.img);

            newWorkflowsLabelTextView = FindViewById(Resource.Id.newButton).FindViewById<TextView>(Resource.Id.textView);
            ongoingWorkflowsLabelTextView = FindViewById(Resource.Id.ongoingButton).FindViewById<TextView>(Resource.Id.textView);
            historicalWorkflowsLabelTextView = FindViewById(Resource.Id.historicalButton).FindViewById<TextView>(Resource.Id.textView);
            //HomeScreenTopNavigation
            listView.Adapter = null;
            // The adapter is cleared just before this line because older Android versions reject
            // AddHeaderView once an adapter is set.
            listView.AddHeaderView(barcodeBox);
            // Opens on the new workflows tab, which also performs the first ReloadWorkflowList.
            SelectedTab = SelectedTabType.NewWorkflows;

            // Any menu change reported by the view model rebuilds the list.
            ViewModel.MenuChanged += ViewModel_MenuChanged;

        }

        private void ViewModel_MenuChanged(object sender, EventArgs e)
        {
            ReloadWorkflowList();
        }

        /// <summary>
        /// Rebuilds only when the changed collection is the one the visible tab shows; the two
        /// handlers below follow the same rule.
        /// </summary>
        private void ViewModelExecutions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (SelectedTab == SelectedTabType.OngoingWorkflows)
            {
                ReloadWorkflowList();
            }
        }

        private void ViewModelWorkflows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (SelectedTab == SelectedTabType.NewWorkflows)
            {
                ReloadWorkflowList();
            }
        }

        private void ViewModelHistory_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (SelectedTab == SelectedTabType.HistoricalWorkflows)
            {
                ReloadWorkflowList();
            }
        }

        #region Action Bar

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.home, menu);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Titles and visibility are recomputed every time the menu is prepared, from the
            // offline flag and SynchronizeCommand.CanExecute. Reloading workflows is hidden while
            // offline.
            menu.FindItem(Resource.Id.toggleOffline).SetTitle(!ViewModel.IsOffline ? "Go Offline" : "Go Online");
            menu.FindItem(Resource.Id.reloadWorkflows).SetVisible(!ViewModel.IsOffline);
            menu.FindItem(Resource.Id.synchronize).SetVisible(ViewModel.SynchronizeCommand.CanExecute());

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each command runs only when CanExecute allows it. After toggling offline,
            // synchronising or reloading workflows, the list is rebuilt on the UI thread, while
            // logout triggers no reload. Unknown ids go to the base handler.
            switch (item.ItemId)
            {

                case Resource.Id.toggleOffline:
                    if (ViewModel.ToggleOfflineCommand.CanExecute())
                    {
                        ViewModel.ToggleOfflineCommand.Execute();
                        RunOnUiThread(ReloadWorkflowList);
                    }

                    return true;

                case Resource.Id.synchronize:
                    if (ViewModel.SynchronizeCommand.CanExecute())
                    {
                        ViewModel.SynchronizeCommand.Execute();
                        RunOnUiThread(()=> ReloadWorkflowList());
                    }

                    return true;

                case Resource.Id.logout:
                    if (ViewModel.LogoutCommand.CanExecute())
                    {
                        ViewModel.LogoutCommand.Execute();
                    }

                    return true;

                case Resource.Id.reloadWorkflows:
                    if (ViewModel.ReloadWorkflowsCommand.CanExecute())
                    {
                        ViewModel.ReloadWorkflowsCommand.Execute();
                        RunOnUiThread(ReloadWorkflowList);
                    }

                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
      
        #endregion

    }
}
