/*
 * Shows the offline data screen: one recycler view whose flat item list holds a status item, a
 * header, the suitcases, a work header and the pending handovers. Expanded handovers add their
 * action parts, plus a button row when they are in error. LoadViewHeader rebuilds that list from
 * scratch. It runs when the view attaches to the window and on refresh clicks, and it also runs on
 * view model property changes, pending-handover collection changes and handover status changes.
 * Status changes are marshalled to the main thread first. Back navigation is blocked while a
 * synchronization runs.
 */
using Android.App;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using System.Collections.Specialized;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.OS;
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using ElbeRix.Coding.FeatureFlags;
using Android.Support.V7.Widget;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Android.Views.Helpers.SuitCaseRecyclerView;
using Android.Content.PM;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using Square.TimesSquare;
using System;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Views
{
    [Activity(Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [MvxViewFor(typeof(OfflineDataViewModel))]
    public class OfflineDataView : Helpers.BaseActivity
    {
        /// <summary>
        /// Holds the weak view model subscriptions so they can be dropped together when the view
        /// model is reset or the activity is destroyed.
        /// </summary>
        WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();
        
        /// <summary>
        /// Typed view of the base ViewModel, so members of OfflineDataViewModel need no casts.
        /// </summary>
        public new OfflineDataViewModel ViewModel
        {
            get => (OfflineDataViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        private HeaderRecyclerView offlineDataRecyclerView;
        
        private ElbeRix.Flow.Strings.Translations translations;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Starts the logo load on the main thread; exceptions from it are not observed.
            _ = SetLogo();

            // The null-conditional chain falls back to the default header colour when the view
            // model, theme or banner colour is missing. A set value must be a colour string that
            // Color.ParseColor accepts.
            if (!String.IsNullOrEmpty(this.ViewModel?.ActiveTheme?.ColorHexCodeBanner))
            {
                var colorDrawable = new ColorDrawable(Color.ParseColor(this.ViewModel.ActiveTheme.ColorHexCodeBanner));
                this.ActionBar.SetBackgroundDrawable(colorDrawable);
            }
            else
            {
                this.ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Color.headerBackground));
            }
            // Assigns the animations used for the activity transition.
            this.OverridePendingTransition(Resource.Animation.stay, Resource.Animation.slide_out_to_right);

            offlineDataRecyclerView = FindViewById<HeaderRecyclerView>(Resource.Id.recyclerview_offlinedata);
            var templateSelector = new OfflineDataItemTemplateSelector();
            var adapter = new HeaderRecyclerViewAdapter((IMvxAndroidBindingContext)this.BindingContext,templateSelector,offlineDataRecyclerView);
            offlineDataRecyclerView.SetAdapter(adapter);
            offlineDataRecyclerView.SetLayoutManager(new LinearLayoutManager(this));

            // Adds a divider decoration between rows.
            offlineDataRecyclerView.AddItemDecoration(new Helpers.SuitCaseRecyclerView.DividerItemDecoration(this));
            // Translations feed the header titles built in LoadViewHeader.
            translations = Flow.Client.MvvmCross.App.Instance.State.RuntimeSession.FlowSession.Translations;
        }

        private async Task SetLogo()
        {
            // With the handover logo feature on, the logo comes from the cache for this view
            // model. Otherwise the built-in welcome image is used.
            if (FeatureSet.Local.HasFeature(FlowFeature.MobileHandoverLogo))
            {
                var logo = await LogoCache.Instance.GetAsync(this.ViewModel);
                
                var imageView = FindViewById<ImageView>(Resource.Id.logo);
                imageView.SetScaleType(ImageView.ScaleType.FitStart);
                imageView.SetImageBitmap(logo);
            }
            else
            {
                using (var imageview = FindViewById<ImageView>(Resource.Id.logo))
                {
                    imageview.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.logo_welcome));
                    imageview.SetScaleType(ImageView.ScaleType.FitStart);
                }
            }
        }

        public override void OnBackPressed()
        {
            // Ignores back while the view model reports a synchronization in progress, so the user
            // cannot leave mid-sync.
            if (this.ViewModel.IsSynchronizing)
            {
                return;
            }
            base.OnBackPressed();
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Builds the list once the window exists, before any change notification has arrived.
            this.LoadViewHeader();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Drops the weak subscriptions and the strong status event handler, so the view model
            // no longer calls into this destroyed activity.
            subscriptions.Clear();
            this.ViewModel.PendingHandoverStatusChanged -= ViewModel_PendingHandoverStatusChanged;

            this.offlineDataRecyclerView?.Dispose();
        }

        protected override void OnViewModelSet()
        {
            // Clears earlier subscriptions so that setting a new view model does not leave
            // handlers on the old one.
            subscriptions.Clear();

            // Setting the content view here supplies the views that OnCreate and LoadViewHeader
            // look up by id.
            this.SetContentView(Resource.Layout.offlinedata);
            subscriptions.Add(ViewModel.WeakSubscribe(ViewModel_PropertyChanged));
            subscriptions.Add(ViewModel.PendingHandovers.WeakSubscribe(ViewModel_PendingTransactionsChanged));

            // This event is hooked strongly, unlike the weak subscriptions above, so OnDestroy
            // must unhook it.
            this.ViewModel.PendingHandoverStatusChanged += this.ViewModel_PendingHandoverStatusChanged;
            // Lets the view model ask for a rebuild directly when refresh is clicked.
            ViewModel.OnRefreshClick = LoadViewHeader;
        }

        void ViewModel_PendingHandoverStatusChanged(object sender, EventArgs e)
        {
            // The status event may arrive off the UI thread, so the rebuild is posted to the main
            // thread before it touches the adapter.
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(LoadViewHeader);
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.LoadViewHeader();
        }

        void ViewModel_PendingTransactionsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this.LoadViewHeader();
        }

        private void LoadViewHeader()
        {
            // Setup our collection of datasource items...
            var itemsSource = new List<object>()
            {
                this.ViewModel.StatusViewModel,
                new SuitcaseHeaderViewModel() { Title = translations.MyOfflineData }
            };

            // Suitcases follow the offline data header in view model order.
            itemsSource.AddRange(this.ViewModel.SuitCases);

            // Copies the refresh command, its visibility and the refresh progress flag into the
            // header item at the time the list is built.
            var pendingWorkHeader = new PendingTransactionsHeaderViewModel()
            {
                Title = translations.MyWork,
                HelpRequestRefreshCommand = ViewModel.RefreshHelpRequestsCommand,
                HelpRequestRefreshVisible = ViewModel.RefreshHelpRequestsButtonVisible,
                IsProgressRefreshing = ViewModel.refreshProgressRequest,
            };

            itemsSource.Add(pendingWorkHeader);
            // Build our data model for the adapter...
            foreach (var handover in ViewModel.PendingHandovers)
            {
                itemsSource.Add(handover);
                // Only expanded handovers add their action parts. Those in error also add a row
                // with delete, try-again and help-request actions, and the help button's
                // availability follows the feature flag.
                if (handover.AditionalErrorInfoShowing)
                {
                    itemsSource.AddRange(handover.ActionParts);
                    if (handover.Status == PendingHandoverTransactionStatus.Error)
                    {
                        itemsSource.Add(
                            new PendingHandoverButtonViewModel(
                                handover,
                                handover.DeleteHandoverCommand,
                                handover.TryAgainCommand,
                                handover.DeleteText,
                                handover.TryAgainText,
                                handover.AskForHelpText,
                                FeatureSet.Local.HasFeature(FlowFeature.HelpRequestButton)));
                    }
                }
            }
            
            var adapter = (HeaderRecyclerViewAdapter)offlineDataRecyclerView.GetAdapter();
            // Replaces the adapter's whole source on each call instead of applying incremental
            // changes.
            adapter.UpdateItemSource(itemsSource);
        }
    }
}
