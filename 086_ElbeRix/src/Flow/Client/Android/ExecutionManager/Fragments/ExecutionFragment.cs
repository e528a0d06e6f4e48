/*
 * Shows an ExecutionViewModel as an execution list with a column layout sized to the visible
 * width, plus a reversed history list. The constructor passes this fragment to a
 * ViewFullyCreatedInvoker; OnViewModelSet and OnViewCreated report to it, and OnFullyCreatedAsync,
 * the listener callback, builds both adapters, subscribes to the view model and calls Refresh.
 * ResetColumns takes a new SelectedView and rebuilds the execution adapter through SetDimension,
 * which turns the screen width into a LayoutDimension and a scaled width. A focused control index
 * is saved to the instance-state bundle, read back in OnViewCreated, and reapplied on the UI
 * thread shortly after each resume.
 */
using System;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.ViewModels;

using ElbeRix.Flow.Client.Android.ExecutionManager.Helpers;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Client.Android.ExecutionManager.Fragments
{
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation, Theme = "@style/ElbeRixLightTheme")]
    [MvxViewFor(typeof(ExecutionViewModel))]
    public class ExecutionFragment : MvxFragment, IViewFullyCreatedInvokerListener
    {
        /// <summary>
        /// -1 means no saved focus; OnViewCreated loads it from the bundle, and FocusLastFocused
        /// skips the view-model call while it stays -1.
        /// </summary>
        private int lastFocusedControlIndex = -1;

        ExecutionViewRecyclerView recyclerView;
        HeaderRecyclerView historyRecyclerView;

        View historyFrame;
        View executionFrame;

        ExecutionViewAdapter adapter;
        HistoryViewAdapter historyAdapter;

        private WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

        /// <summary>
        /// Starts as Hidden, for which SetDimension keeps the full width; ResetColumns replaces it.
        /// </summary>
        SelectedView selectedView;

        ViewFullyCreatedInvoker invoker;

        /// <summary>
        /// Width in dp after the SelectedView split, times FlowApplication.DeviceScaleFactor; set
        /// by SetDimension and passed to each new ExecutionViewAdapter.
        /// </summary>
        int measuredScaledWidth;
        
        public ExecutionFragment()
        {
            this.invoker = new ViewFullyCreatedInvoker(this);
            this.selectedView = SelectedView.Hidden;
        }

        public new ExecutionViewModel ViewModel
        {
            get { return (ExecutionViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            var index = ViewModel.LastFocusedIndexOrNull();
            if (index.HasValue)
            {
                // Written only when the view model reports an index, so the key can be absent and
                // the restore in OnViewCreated falls back to -1.
                outState.PutInt("LAST_FOCUSED_CONTROL_INDEX", index.Value);
            }
            base.OnSaveInstanceState(outState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Waits 200 ms before restoring focus; FocusLastFocused returns early if the fragment
            // has no Activity by then.
            WaitingHelper.DoWithDelay(200, () => FocusLastFocused());
        }

        void FocusLastFocused()
        {
            var activity = Activity;
            if (activity == null)
            {
                return;
            }
            // Posts the focus call to the UI thread, where view work must run.
            activity.RunOnUiThread(delegate
            {
                if (lastFocusedControlIndex != -1)
                {
                    ViewModel.FocusLastFocused(lastFocusedControlIndex);
                }
            });
        }

        public HeaderRecyclerView RecyclerView
        {
            get { return recyclerView; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must exist before BindingInflate uses it below.
            this.EnsureBindingContextIsSet(savedInstanceState);
            Container = container;
            Container.Focusable = false;

            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            var view = this.BindingInflate(Resource.Layout.fragment_execution, container, false);
            return view;
        }

        public ViewGroup Container { get; set; }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();
            invoker.ViewModelSet();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // setup controls
            this.recyclerView = view.FindViewById<ExecutionViewRecyclerView>(Resource.Id.executionRecyclerview);
            this.historyRecyclerView = view.FindViewById<HeaderRecyclerView>(Resource.Id.historyRecyclerview);
            this.historyFrame = view.FindViewById(Resource.Id.historyFrame);
            this.executionFrame = view.FindViewById(Resource.Id.executionFrame);
            if (savedInstanceState != null)
            {
                lastFocusedControlIndex = savedInstanceState.GetInt("LAST_FOCUSED_CONTROL_INDEX", -1);
            }

            invoker.ViewCreated();
        }

        /// <summary>
        /// Builds a fresh execution adapter for the current SelectedView; the old adapter is killed
        /// before its replacement is made.
        /// </summary>
        private void InitExecutionViewComumnLayout(View view)
        {
            var dimensionType = this.SetDimension(view);
            adapter?.Kill();

            Console.WriteLine("INIT... INIT... Initializing new Executionview Adapter");
            this.adapter = new ExecutionViewAdapter((IMvxAndroidBindingContext)this.BindingContext, new ExecutionViewTemplateSelector(), ViewModel, this.RecyclerView, dimensionType, this.measuredScaledWidth);
            // A view cache of 0 and a pool limit of 0 for the view type equal to the
            // executionview_processcard layout ID keep such views from being kept for reuse after
            // they scroll away.
            this.RecyclerView.SetItemViewCacheSize(0);
            this.RecyclerView.GetRecycledViewPool().SetMaxRecycledViews(Resource.Layout.executionview_processcard, 0);
            this.RecyclerView.UseExtraPaddingAtBottom = false;
            this.RecyclerView.SetLayoutManager(new ExecutionViewLayoutManager(this.Activity, this.adapter));
            this.RecyclerView.SetAdapter(this.adapter);
        }

        /// <summary>
        /// Measures the view against the display size, then derives the layout class and
        /// measuredScaledWidth from the screen width in dp, not from the measured view size.
        /// </summary>
        private LayoutDimension SetDimension(View view)
        {
            var metrics = Resources.DisplayMetrics;

            IWindowManager wm = Activity.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
            Display display = wm.DefaultDisplay;


            view.Measure(display.Width, display.Height);

            int tabletLimit = 660;
            int tabletPhoneTrashhold = 1019;
            int widthInDp = this.Activity.PxToDp(metrics.WidthPixels);

            //displayed Area Width

            if (selectedView == SelectedView.OneThird)
            {
                // Integer division happens first, so 1000 dp becomes 333 * 2 = 666, not 667.
                widthInDp = widthInDp / 3 * 2;
            }
            else if (selectedView == SelectedView.HalfScreen)
            {
                widthInDp = widthInDp / 2;
            }

            // Example with a 1280 dp screen: OneThird gives 852, between 660 and 1019, so Tablet;
            // HalfScreen gives 640, so Normal; Hidden keeps 1280, above 1019, so Phone. A width of
            // exactly 660 or 1019 also stays Normal.
            var dimensionType = LayoutDimension.Normal;
            bool isTabletVertical = widthInDp < tabletPhoneTrashhold && widthInDp > tabletLimit;
            bool isPhonePortrait = widthInDp > tabletPhoneTrashhold;

            if (isTabletVertical)
            {
                dimensionType = LayoutDimension.Tablet;
            }
            else if (isPhonePortrait)
            {
                dimensionType = LayoutDimension.Phone;
            }

            // The cast truncates: 852 dp at a factor of 1.33 gives 1133.16, stored as 1133.
            this.measuredScaledWidth = (int)((double)widthInDp * FlowApplication.DeviceScaleFactor);

            return dimensionType;
        }

        /// <summary>
        /// Clears subscriptions, kills the adapter and disposes the Java-backed views;
        /// SuppressFinalize stops the finalizer from running for this object.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            subscriptions.Clear();
            adapter?.Kill();

            recyclerView?.Dispose();

            historyRecyclerView?.Dispose();

            historyFrame?.Dispose();

            executionFrame?.Dispose();

            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Uses this.View, so it needs a created view; the adapter is rebuilt for the new width
        /// even when the mode is unchanged.
        /// </summary>
        internal void ResetColumns(SelectedView selectedView)
        {
            this.selectedView = selectedView;
            this.InitExecutionViewComumnLayout(this.View);
        }

        #region IViewFullyCreatedInvokerListener implementation

        /// <summary>
        /// InitExecutionViewComumnLayout turns UseExtraPaddingAtBottom off, so it is switched back
        /// on here and the layout manager and adapter are set again after it. Each call adds
        /// another UserStepTopMarginDecorator.
        /// </summary>
        public void OnFullyCreatedAsync()
        {
            this.InitExecutionViewComumnLayout(this.View);

            this.RecyclerView.UseExtraPaddingAtBottom = true;
            this.RecyclerView.SetLayoutManager(new ExecutionViewLayoutManager(this.Activity, this.adapter));
            this.RecyclerView.SetAdapter(this.adapter);
            this.RecyclerView.AddItemDecoration(new UserStepTopMarginDecorator());

            this.historyAdapter = new HistoryViewAdapter((IMvxAndroidBindingContext)this.BindingContext, this.ViewModel, this.historyRecyclerView);
            // Vertical list with reverseLayout true, so the first item is drawn at the bottom;
            // StackFromEnd is also set.
            var linearLayoutManager = new LinearLayoutManager(this.Activity, LinearLayoutManager.Vertical, true) { StackFromEnd = true };
            this.historyRecyclerView.SetLayoutManager(linearLayoutManager);
            this.historyRecyclerView.SetAdapter(this.historyAdapter);

            // Recreates the collection if it is null before adding the subscription.
            if (this.subscriptions == null)
            {
                this.subscriptions = new WeakSubscriptionCollection();
            }

            this.subscriptions.Add(this.ViewModel.WeakSubscribe(this.ViewModel_PropertyChanged));

            // Refresh runs only after both adapters and the subscription are in place.
            this.ViewModel.Refresh();
        }

        #endregion
    }
}
