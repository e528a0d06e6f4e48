/*
 * Shows the view model's external credentials in a recycler view inside a portrait, single-task
 * activity. The list can't be set up until both the layout and the view model are ready, so this
 * activity passes itself as listener to a ViewFullyCreatedInvoker and signals it from OnCreate and
 * OnViewModelSet. OnFullyCreatedAsync then builds the recycler and its adapter. After that,
 * SetRecyclerData pushes the current data source into the adapter whenever the activity resumes or
 * the view model reports a change to that property.
 */
using ElbeRix.Flow.Client.Core.ViewModels;
using Android.App;
using Android.Content.PM;
using Android.OS;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.ExternalCredentials;
using Android.Support.V7.Widget;
using System.ComponentModel;
using System.Linq;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;

namespace ElbeRix.Flow.Client.Android.Views
{
    [Activity(Label = "@string/app_short_name"
       , Theme = "@android:style/Theme.Holo.Light"
       , ScreenOrientation = ScreenOrientation.Portrait
       , LaunchMode = LaunchMode.SingleTask
       )]
    [MvxViewFor(typeof(ExternalCredentialsViewModel))]
    public class ExternalCredentialsView : BaseActivity, IViewFullyCreatedInvokerListener
    {
        public new ExternalCredentialsViewModel ViewModel
        {
            get { return (ExternalCredentialsViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        private ExternalCredentialsRecyclerView recyclerView;
        private ViewFullyCreatedInvoker invoker;

        public ExternalCredentialsView()
        {
            invoker = new ViewFullyCreatedInvoker(this);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var actionBar = ActionBar;
            actionBar.SetDisplayShowHomeEnabled(false);
            actionBar.SetDisplayHomeAsUpEnabled(false);
            actionBar.SetDisplayShowTitleEnabled(false);

            // We can start a/the task in the UI-understanding that it is
            // finished when the views are fully available. We use
            // the invoker to wait until the view has finished to setup
            // everything. We don't rely here on the callback.
            invoker.ViewCreated();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The list is refreshed on resume only when the source has items, so returning with an
            // empty source leaves the previous rows in place.
            if (ViewModel != null
                && ViewModel.ExternalCredentialsDataSource.Any())
            {
                SetRecyclerData();
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // The layout is inflated here, so the recycler lookup in OnFullyCreatedAsync depends
            // on this call having run.
            SetContentView(Resource.Layout.ExternalCredentialsView);


            invoker.ViewModelSet();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other view model property are ignored by the list.
            if (e.PropertyName == nameof(ViewModel.ExternalCredentialsDataSource))
            {
                SetRecyclerData();
            }
        }

        private void SetRecyclerData()
        {
            // This needs OnFullyCreatedAsync to have run first; until then recyclerView is null and nothing is pushed.
            if (recyclerView == null)
            {
                return;
            }
            // This is the adapter installed in OnFullyCreatedAsync, which is the only place one is
            // set.
            var adapter = recyclerView.GetAdapter() as ExternalCredenttialsRecyclerViewAdapter;
            adapter.UpdateItemSource(ViewModel.ExternalCredentialsDataSource);
        }

        public void OnFullyCreatedAsync()
        {
            recyclerView = FindViewById<ExternalCredentialsRecyclerView>(Resource.Id.externalCredentials_recyclerView);
            // A LinearLayoutManager lays the credentials out as a single vertical list.
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            ExternalCredenttialsRecyclerViewAdapter adapter = new ExternalCredenttialsRecyclerViewAdapter((IMvxAndroidBindingContext)BindingContext, new ExternalCredentialsTemplateSelector(), recyclerView);
            recyclerView.SetAdapter(adapter);
            // Unlike OnResume, this only checks for a null source, so an empty source still
            // reaches the adapter here.
            if (ViewModel != null && ViewModel.ExternalCredentialsDataSource != null)
            {
                SetRecyclerData();
            }
        }
    }
}
