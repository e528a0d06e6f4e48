/*
 * Shows the pinned steps of a ContextualViewModel in a HeaderRecyclerView and, in landscape when
 * the layout has one, in a second minimized list. OnViewCreated calls SetView, which builds the
 * PinnedStepsHelper and both adapters and fills them from ViewModel.PinnedSteps;
 * PinnedSteps_CollectionChanged then mirrors each add, remove or reset into both adapters and, in
 * landscape, drives BiggerPinnedCommand and ExpandedPinnedStep. A weak PropertyChanged
 * subscription made in OnViewModelSet reacts to ExpandedPinnedStep by showing or hiding the step
 * through the helper. CurrentMainExecution must be set before SetView runs, and the collection
 * handlers need SetView to have run first.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Android.Content.Res;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;

using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.ViewModels;

using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Android.Views.Helpers.PinnedSteps;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;

namespace ElbeRix.Flow.Client.Android.ExecutionManager.Fragments
{
    [MvxViewFor(typeof(ContextualViewModel))]
    public class ContextualFragment : MvxFragment
    {
        /// <summary>
        /// Holds the weak PropertyChanged subscription so the view model does not keep the fragment
        /// alive; it is cleared and disposed in OnDestroy.
        /// </summary>
        private WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

        private HeaderRecyclerView pinnedStepsLayout;
        /// <summary>
        /// Stays null in portrait or when the landscape layout lacks minimizedPinnedStepsLayout, so
        /// every use is guarded by a null check.
        /// </summary>
        private HeaderRecyclerView minimizedPinnedStepsLayout;

        public MainExecutionWrapperViewModel mainExecutionWrapperViewModel { get; set; }

        /// <summary>
        /// Created in SetView from the main list, the view model and this fragment.
        /// </summary>
        internal PinnedStepsHelper PinnedStepsHelper;

        public MainExecutionActivity mainActivity { get; set; }

        /// <summary>
        /// Copied into PinnedStepsHelper once in SetView; setting it afterwards does not update the
        /// helper.
        /// </summary>
        public ExecutionViewModel CurrentMainExecution { get; set; }

        /// <summary>
        /// Read from the current configuration on each access, so it reflects the orientation at
        /// the moment of the call.
        /// </summary>
        private bool isLandscape
        {
            get { return Resources.Configuration.Orientation == Orientation.Landscape; }
        }

        public ContextualFragment()
        {
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // Subscribes as soon as MvvmCross assigns the view model, so ExpandedPinnedStep
            // changes reach ViewModel_PropertyChanged.
            this.subscriptions.Add(this.ViewModel.WeakSubscribe(this.ViewModel_PropertyChanged));
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            this.subscriptions?.Clear();
            this.subscriptions?.Dispose();

            this.pinnedStepsLayout?.Dispose();
            this.minimizedPinnedStepsLayout?.Dispose();
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating with a null parent returns the view unattached; the fragment manager adds
            // the returned view to the container.
            var view = this.BindingInflate(Resource.Layout.fragment_contextual, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.SetView(view);
        }

        private void SetView(View view)
        {
            // setup controls
            this.pinnedStepsLayout = view.FindViewById<HeaderRecyclerView>(Resource.Id.pinnedStepsLayout);

            this.PinnedStepsHelper = new PinnedStepsHelper(pinnedStepsLayout, this.ViewModel, this) { CurrentMainExecution = this.CurrentMainExecution };

            this.pinnedStepsLayout.SetLayoutManager(new PinnedUserstepPhoneLayoutManager(this.Activity));
            var adapter = new HeaderRecyclerViewAdapter((IMvxAndroidBindingContext)this.BindingContext, new PinnedUserstepTemplateSelector(false), pinnedStepsLayout);
            this.pinnedStepsLayout.SetAdapter(adapter);

            // Fills the main list from the current collection; after this, changes arrive through
            // PinnedSteps_CollectionChanged rather than by rebinding.
            adapter.UpdateItemSource(ViewModel.PinnedSteps);

            if (this.isLandscape)
            {
                this.minimizedPinnedStepsLayout = view.FindViewById<HeaderRecyclerView>(Resource.Id.minimizedPinnedStepsLayout);

                if (this.minimizedPinnedStepsLayout != null)
                {
                    this.minimizedPinnedStepsLayout.SetLayoutManager(new PinnedUserstepTabletLayoutManager(this.Activity));
                    // The minimized list uses a PinnedUserStepAdapter with a template selector
                    // built with true, while the main list passes false.
                    var minAdapter = new PinnedUserStepAdapter((IMvxAndroidBindingContext)this.BindingContext, new PinnedUserstepTemplateSelector(true), this.minimizedPinnedStepsLayout);
                    this.minimizedPinnedStepsLayout.SetAdapter(minAdapter);
                    minAdapter.UpdateItemSource(this.ViewModel.PinnedSteps);
                }
            }

            this.ViewModel.OnRotation();
        }

        public void ResetPinnedSteps()
        {
            // Treats the current state as a Reset: both adapters reload the whole
            // ViewModel.PinnedSteps, and in landscape BiggerPinnedCommand runs if any steps
            // remain.
            this.PinnedSteps_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public new ContextualViewModel ViewModel
        {
            get { return (ContextualViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Applies a change of the pinned-step collection to both lists by index instead of
        /// reloading them; Move and Replace change neither list but still reach the landscape step
        /// at the end.
        /// </summary>
        public void PinnedSteps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var pinnedStepAdapter = (HeaderRecyclerViewAdapter)this.pinnedStepsLayout.GetAdapter();
            PinnedUserStepAdapter minimizedPinnedStepAdapter = null;
            if (this.minimizedPinnedStepsLayout != null)
            {
                minimizedPinnedStepAdapter = (PinnedUserStepAdapter)this.minimizedPinnedStepsLayout.GetAdapter();
            }


            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Checked before inserting, so BiggerPinnedCommand runs only when the list goes
                // from empty to non-empty in landscape: zero items plus one added runs it, two
                // plus one does not.
                if (pinnedStepAdapter.ItemCount == 0 && this.isLandscape)
                {
                    this.ViewModel.BiggerPinnedCommand.Execute();
                }

                pinnedStepAdapter.InsertItemsAtIndex(e.NewStartingIndex, e.NewItems.Cast<object>());
                if (this.minimizedPinnedStepsLayout != null)
                {
                    minimizedPinnedStepAdapter.InsertItemsAtIndex(e.NewStartingIndex, e.NewItems.Cast<object>());
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // A removal event that carries no old items changes nothing here.
                if (e.OldItems.Count > 0)
                {
                    pinnedStepAdapter.RemoveItemsAtIndex(e.OldStartingIndex, e.OldItems.Count);
                    if (this.minimizedPinnedStepsLayout != null)
                    {
                        minimizedPinnedStepAdapter.RemoveItemsAtIndex(e.OldStartingIndex, e.OldItems.Count);
                    }

                    // Example: three items in landscape, one removed, two left, so
                    // BiggerPinnedCommand runs again.
                    if (pinnedStepAdapter.ItemCount > 0 && this.isLandscape)
                    {
                        this.ViewModel.BiggerPinnedCommand.Execute();
                    }

                    // When the last item goes, the expanded step is cleared and the pinned area
                    // hidden, in either orientation.
                    if (pinnedStepAdapter.ItemCount == 0)
                    {
                        this.ViewModel.ExpandedPinnedStep = null;
                        this.ViewModel.CurrentPinnedSize = PinnedSize.Hidden;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset carries no item details, so both adapters reload the whole collection.
                pinnedStepAdapter.UpdateItemSource(this.ViewModel.PinnedSteps);
                if (this.minimizedPinnedStepsLayout != null)
                {
                    minimizedPinnedStepAdapter.UpdateItemSource(this.ViewModel.PinnedSteps);
                }

                if (pinnedStepAdapter.ItemCount > 0 && this.isLandscape)
                {
                    this.ViewModel.BiggerPinnedCommand.Execute();
                }
            }

            // In landscape the last pinned step becomes the expanded one after every action; with
            // an empty collection this sets null.
            if (this.isLandscape)
            {
                this.ViewModel.ExpandedPinnedStep = this.ViewModel.PinnedSteps.LastOrDefault();
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to ExpandedPinnedStep, matched by its string name.
            if (e.PropertyName == "ExpandedPinnedStep")
            {
                if (this.ViewModel.ExpandedPinnedStep != null)
                {
                    this.PinnedStepsHelper.ShowPhonePinnedStep(this.ViewModel.ExpandedPinnedStep);
                }
                else
                {
                    // In landscape a null expanded step leaves the shown step in place; only
                    // portrait hides it.
                    if (!this.isLandscape)
                    {
                        this.PinnedStepsHelper.HidePhonePinnedStep();
                    }
                }
            }
        }
    }
}
