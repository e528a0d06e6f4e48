/*
 * Full-screen activity for a GridFullscreenViewModel. It lays out the grid's rows in a
 * HeaderRecyclerView with a GridControlAdapter and a GridControlLayoutManager sized to the display
 * width. OnCreate sets the layout and a custom action bar titled with NavbarText. OnResume
 * subscribes weakly to the GridViewModel and builds the grid; OnPause drops the subscription.
 * Property changes refresh the title, the adapter, or rebuild the whole grid, and choosing a menu
 * item closes the view model.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    using System.ComponentModel;
    using global::Android.App;
    using global::Android.OS;
    using global::Android.Support.V7.Widget;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using Cirrious.CrossCore.WeakSubscription;
    using Cirrious.MvvmCross.Binding.Droid.BindingContext;
    using Cirrious.MvvmCross.ViewModels;
    using Helpers;
    using ElbeRix.Flow.Client.Android.Helpers;
    using ElbeRix.Flow.Client.MvvmCross.Helpers;
    using MvvmCross.ViewModels.Execution.Controls.GridView;
    using Helpers.GridRecyclerView;
    using Helpers.HeaderRecyclerView;

    [Activity(Label = "GridFullscreenView", Theme = "@android:style/Theme.Holo.Light")]
    [MvxViewFor(typeof(GridFullscreenViewModel))]
    public class GridFullscreenView : BaseActivity, ISetShowMoreIndicator
    {
        private HeaderRecyclerView gridView;
        private GridControlLayoutManager gridLayoutManager;
        private WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

        /// <summary>
        /// Hides the base ViewModel with a typed view; the getter's cast throws if the base holds
        /// another view model type.
        /// </summary>
        public new GridFullscreenViewModel ViewModel
        {
            get
            {
                return (GridFullscreenViewModel)base.ViewModel;
            }

            set
            {
                base.ViewModel = value;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.GridFullscreenLayout);

            // Apply custom style to the ActionBar and set the title for this activity
            this.ActionBar.SetCustomView(Resource.Layout.NavbarTitleContainer);
            // Within the mask of logo, home, title and custom, only ShowCustom is turned on. The
            // standard title and icon are hidden in favour of NavbarTitleContainer.
            this.ActionBar.SetDisplayOptions(ActionBarDisplayOptions.ShowCustom, ActionBarDisplayOptions.UseLogo | ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle | ActionBarDisplayOptions.ShowCustom);
            this.ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Color.primary));

            this.DoById<TextView>(
                Resource.Id.NavbarTitleContainerText,
                title =>
                {
                    title.Text = this.ViewModel.GridViewModel.NavbarText;
                });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.FullscreenMenu, menu);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var doneItem = menu.FindItem(Resource.Id.action_done);

            // The Done title comes from the grid's translations each time the menu is prepared.
            doneItem.SetTitle(this.ViewModel.GridViewModel.Translations.Done);
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every selected item, whatever its id, closes the view model.
            this.ViewModel.Close();
            return true;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The grid is looked up and rebuilt on every resume, so each resume gets a fresh
            // adapter and layout manager.
            this.gridView = this.FindViewById<HeaderRecyclerView>(Resource.Id.controlGrid);
            this.gridView.HasFixedSize = false;
           
            if (this.ViewModel != null)
            {
                // Added on each resume and cleared in OnPause, so at most one subscription is live
                // while the activity is in the foreground.
                subscriptions.Add(ViewModel.GridViewModel.WeakSubscribe(ParentViewModel_PropertyChanged));
                this.InitGrid();
            }
        }

        private void InitGrid()
        {
            IMvxAndroidBindingContext bindingContext = MvxAndroidBindingContextHelpers.Current();

            DisplayMetrics displayMetrics = new DisplayMetrics();
            this.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            // The full display width in pixels is what SetGridMeasureSpecs lays the columns
            // against.
            int width = displayMetrics.WidthPixels;

            GridControlAdapter adapter = new GridControlAdapter(bindingContext, this.ViewModel.GridViewModel, this.ViewModel.GridViewModel.Rows);
            this.gridView.SetAdapter(adapter);
            this.gridLayoutManager = new GridControlLayoutManager(this.ViewModel.GridViewModel, this, this, this.ViewModel.GridViewModel.Rows, true, 0);
            // RecyclerView auto-measure is turned off; the layout manager is given the width
            // explicitly below.
            this.gridLayoutManager.AutoMeasureEnabled = false;
            this.gridView.SetLayoutManager(this.gridLayoutManager);
            this.gridLayoutManager.SetGridMeasureSpecs(width);
        }

        protected override void OnPause()
        {
            base.OnPause();
            subscriptions.Clear();
        }

        private void ParentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each change is matched by property name string: SelectButtonText refreshes the
            // title, Rows refreshes the existing adapter, and Model rebuilds the grid and title.
            if (e.PropertyName == "SelectButtonText")
            {
                this.DoById<TextView>(
                Resource.Id.NavbarTitleContainerText,
                title =>
                {
                    title.Text = this.ViewModel.GridViewModel.NavbarText;
                });
            }
            else if (e.PropertyName == "Rows")
            {
                // The current adapter is reused and told its data changed; no new adapter is
                // built.
                this.gridView.GetAdapter().NotifyDataSetChanged();
            }
            else if (e.PropertyName == "Model")
            {
                // A new model rebuilds adapter and layout manager through InitGrid, then the title
                // is refreshed.
                this.InitGrid();

                this.DoById<TextView>(
                Resource.Id.NavbarTitleContainerText,
                title =>
                {
                    title.Text = this.ViewModel.GridViewModel.NavbarText;
                });
            }
        }

        /// <summary>
        /// Calls from the grid's more-content indicator have no effect in this activity.
        /// </summary>
        public void SetMoreContentIndicator(bool scrolledToEnd)
        {
        }
    }
}
