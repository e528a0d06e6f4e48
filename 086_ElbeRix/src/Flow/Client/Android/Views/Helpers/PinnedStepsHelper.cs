/*
 * Shows one expanded pinned step on phones as an overlay in the contextual fragment's pinned
 * content frame, and removes it again. ShowPhonePinnedStep first clears any earlier overlay. It
 * then inflates a bound layout, fills its list with the step's controls and gives it a background
 * whose arrow points at the step's slot in the pinned steps row. Tapping the overlay's background
 * removes it and clears the view model's ExpandedPinnedStep. HidePhonePinnedStep removes the
 * overlay and disposes its views. The fields keep the current overlay's views between these calls.
 */
using Android.Widget;
using System;
using Android.Views;
using Android.Support.Percent;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.Android.Views.Execution;
using ElbeRix.Flow.Client.Android.ExecutionManager.Fragments;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Android.Helpers;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    class PinnedStepsHelper
    {
        //contextual
        private readonly ContextualViewModel contextualViewModel;
        private readonly ContextualFragment contextualFragment;
        private readonly HeaderRecyclerView.HeaderRecyclerView pinnedStepsLayout;
        private FrameLayout pinnedContent;

        //phone, both
        private FrameLayout expandedPinnedStep;
        private View pinnedBackground;

        //phone-only
        private PinnedUserStepView expandedView;
        public ExecutionViewModel CurrentMainExecution { get; set; }

        public PinnedStepsHelper(HeaderRecyclerView.HeaderRecyclerView pinnedStepsLayout, ContextualViewModel contextualViewModel, ContextualFragment contextualFragment)
        {
            this.pinnedStepsLayout = pinnedStepsLayout;
            this.contextualViewModel = contextualViewModel;
            this.contextualFragment = contextualFragment;
        }

        internal void ShowPhonePinnedStep(PinnedUserStepViewModel expandedPinnedStepViewModel)
        {
            // Hiding first keeps at most one overlay on screen and releases the previous overlay's
            // click handler.
            HidePhonePinnedStep();
            var index = contextualViewModel.PinnedSteps.IndexOf(expandedPinnedStepViewModel);

            // The arrow points at the center of the step's equal-width slot, as a fraction of the
            // row: index 1 of 4 steps gives (2*1+1)/(2*4) = 3/8 = 0.375.
            var centerLocation = (float)(2 * index + 1) / (float)(2 * contextualViewModel.PinnedSteps.Count);

            pinnedContent = contextualFragment.View.FindViewById<FrameLayout>(Resource.Id.pinned_content);

            // Inflated unattached so the overlay's bindings come from the fragment; it is added to
            // pinnedContent only after it is fully set up.
            expandedPinnedStep = (FrameLayout)contextualFragment.BindingInflate(Resource.Layout.merge_pinned_step, pinnedContent, false);
            pinnedBackground = expandedPinnedStep.FindViewById(Resource.Id.pinned_background);
            // The layout may lack a background view; only when it is present does a tap on it
            // dismiss the overlay.
            if (pinnedBackground != null)
                pinnedBackground.Click += PinnedBackground_Click;

            expandedView = expandedPinnedStep.FindViewById<PinnedUserStepView>(Resource.Id.pinned_step);
            ((HeaderRecyclerViewAdapter)expandedView.GetAdapter()).UpdateItemSource(expandedPinnedStepViewModel.Controls);

            // The step's BackgroundColor is parsed as an Android color string when non-empty;
            // otherwise the background is white. The arrow is drawn on the top edge at
            // centerLocation.
            expandedView.Background = new ArrowRoundedRectangle(
                contextualFragment.Activity,
                FlowApplication.DeviceScaleFactor,
                !String.IsNullOrEmpty(expandedPinnedStepViewModel.BackgroundColor)
                    ? global::Android.Graphics.Color.ParseColor(expandedPinnedStepViewModel.BackgroundColor)
                    : global::Android.Graphics.Color.White,
                FlowApplication.DeviceScaleFactor * 4f,
                ArrowRoundedRectangle.ArrowSide.Top,
                centerLocation);

            pinnedContent.AddView(expandedPinnedStep);
        }

        /// <summary>
        /// Unsubscribing first means the dismiss runs once per overlay. Clearing ExpandedPinnedStep
        /// tells the view model that no step is expanded any more. The views are removed here but
        /// not disposed.
        /// </summary>
        private void PinnedBackground_Click(object sender, EventArgs e)
        {
            if (pinnedBackground != null)
                pinnedBackground.Click -= PinnedBackground_Click;

            if (expandedPinnedStep != null)
            {
                pinnedContent.RemoveView(expandedPinnedStep);
                contextualViewModel.ExpandedPinnedStep = null;
            }
        }

        internal void HidePhonePinnedStep()
        {
            // Does nothing while the fragment is detached or no overlay was shown, so it is safe
            // to call before the first ShowPhonePinnedStep.
            if (expandedPinnedStep != null && contextualFragment != null && !contextualFragment.IsDetached)
            {
                if (pinnedContent != null)
                {
                    pinnedContent.RemoveView(expandedPinnedStep);
                }

                expandedView?.Dispose();

                if (pinnedBackground != null)
                {
                    pinnedBackground.Click -= PinnedBackground_Click;
                    pinnedBackground.Dispose();
                }
                if (pinnedContent != null)
                {
                    pinnedContent.Dispose();
                    // pinnedContent is looked up again on the next show, so nulling it here only
                    // drops the disposed wrapper.
                    pinnedContent = null;
                }
            }
        }
    }
}
