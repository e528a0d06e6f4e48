/*
 * Shows and hides a list of the current execution's history for a MainExecutionActivity, using one
 * of two layouts chosen by FlowApplication.IsTabletLayout. ShowHistory makes the window's shared
 * "rootfull" container visible, inflates the bound history layout and refreshes its adapter. On
 * tablets it shapes that container into a popup anchored top-right with an arrow background. On
 * phones it wraps the layout in a full-screen dialog with a title row and a Done label.
 * HideHistory undoes whichever path ran, and does nothing until ShowHistory has inflated a layout.
 */
using System;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using Android.App;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Execution;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    internal class HistoryViewHelper
    {
        /// <summary>
        /// This holds the inflated history layout. It is replaced on every ShowHistory call, and
        /// HideHistory checks it as a guard.
        /// </summary>
        private FrameLayout historyViewLayoutContainer;
        private readonly MainExecutionActivity activity;
        /// <summary>
        /// This holds the window's "rootfull" FrameLayout, looked up again on every ShowHistory
        /// call.
        /// </summary>
        private FrameLayout historyContainer;
        /// <summary>
        /// This is set only on the phone path by StylePhoneLayoutHistoryView, and HideHistory's
        /// phone branch depends on it.
        /// </summary>
        private Dialog dialog;

        public HistoryViewHelper(MainExecutionActivity activity)
        {
            this.activity = activity;
        }

        internal void ShowHistory(ResettableCollection<WithCommand<StepViewModelBase>> userStepViewModels)
        {
            this.historyContainer = this.activity.Window.DecorView.FindViewById<FrameLayout>(Resource.Id.rootfull);
            this.historyContainer.Visibility = ViewStates.Visible;

            // Passing false leaves the inflated layout detached from historyContainer. Each path
            // then attaches it explicitly: tablets add it to the container, phones put it inside
            // the dialog wrapper.
            this.historyViewLayoutContainer = (FrameLayout)this.activity.BindingInflate(Resource.Layout.view_execution_history, this.historyContainer, false);

            this.historyViewLayoutContainer.DoById<HistoryView>(Resource.Id.lstHistory, (HistoryView historyView) =>
            {
                // Because the history view is re-added to the reused "rootfull", we need to refresh the adapter
                historyView.SetAdaper(this.activity, this.activity.CurrentMainExecution);
                HistoryViewAdapter adapter = (HistoryViewAdapter)historyView.GetAdapter();
                adapter.Refresh();
            }, false);

            if (FlowApplication.IsTabletLayout == true)
            {
                this.StyleTabletHistoryView();

                var steps = this.activity.CurrentMainExecution.Steps;
                // The layout is added only when the execution has at least one step. With zero
                // steps the container is made visible but receives no history layout.
                if(steps.Count > 0)
                {
                    this.historyContainer.AddView(this.historyViewLayoutContainer);
                }
            }
            else
            {
                this.StylePhoneLayoutHistoryView();
            }
        }

        internal void HideHistory()
        {
            // Before the first ShowHistory call the layout field is null, so hiding is a no-op.
            if (this.historyViewLayoutContainer != null && this.activity != null)
            {
                if (FlowApplication.IsTabletLayout == true)
                {
                    this.activity.Window.DecorView.DoById<FrameLayout>(Resource.Id.rootfull, (FrameLayout executionWrapper) =>
                    {
                        // The shared container is collapsed, and the history layout is detached so
                        // that a later ShowHistory can add a newly inflated one.
                        this.historyContainer.Visibility = ViewStates.Gone;
                        executionWrapper.RemoveView(this.historyViewLayoutContainer);
                    }, true);
                }
                else
                {
                    // The phone path dismisses the dialog built during ShowHistory and then shows
                    // the activity's action bar.
                    this.dialog.Dismiss();
                    this.activity.ActionBar.Show();
                }
            }
        }

        /// <summary>
        /// Builds a full-screen dialog with a vertical white column: a title row holding a centred
        /// title and a right-aligned Done label, then a 1 px light-grey divider, then the history
        /// layout filling the rest. Padding and margins are raw pixel values, and text sizes use
        /// the TextView default unit (sp).
        /// </summary>
        private void StylePhoneLayoutHistoryView()
        {
            this.dialog = new Dialog(this.activity, Resource.Style.CustomActionBarTheme);

            var wrapper = new LinearLayout(this.activity)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent),
                Orientation = Orientation.Vertical
            };
            wrapper.SetBackgroundColor(Color.White);

            var titleWrapper = new RelativeLayout(this.activity)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            };
            // The padding values are in pixels: 15 on the left and right, 25 on the top and
            // bottom.
            titleWrapper.SetPadding(15, 25, 15, 25);

            var doneTextView = new TextView(this.activity)
            {
                Gravity = GravityFlags.Right
            };
            doneTextView.TextSize = 20;
            doneTextView.SetTextColor(activity.Resources.GetColorStateList(Resource.Color.text_primary));
            doneTextView.Text = this.activity.ViewModel.DoneText;

            var doneTextLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent)
            {
                RightMargin = 15,
                TopMargin = 15
            };
            doneTextLayoutParams.AddRule(LayoutRules.AlignParentRight);
            doneTextLayoutParams.AddRule(LayoutRules.CenterVertical);
            doneTextView.LayoutParameters = doneTextLayoutParams;

            // Tapping Done closes the dialog directly and then calls the activity's ToggleHistory.
            doneTextView.Click += (object sender, EventArgs args) =>
            {
                this.dialog.Dismiss();
                this.activity.ToggleHistory();
            };

            var titleLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent)
            {
                TopMargin = 15
            };
            titleLayoutParams.AddRule(LayoutRules.CenterInParent);

            var titleTextView = new TextView(this.activity);
            titleTextView.Text = this.activity.ViewModel.HistoryText;
            titleTextView.TextSize = 20;
            titleTextView.SetTextColor(Color.Black);
            titleTextView.LayoutParameters = titleLayoutParams;

            titleWrapper.AddView(titleTextView);
            titleWrapper.AddView(doneTextView);

            wrapper.AddView(titleWrapper);

            var dividerBar = new View(this.activity);
            // The divider spans the full width and is one pixel tall.
            dividerBar.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1);
            dividerBar.SetBackgroundColor(Color.LightGray);
            wrapper.AddView(dividerBar);

            // The history layout's parameters are replaced so that it fills the wrapper below the
            // title row and divider.
            this.historyViewLayoutContainer.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);
            wrapper.AddView(this.historyViewLayoutContainer);

            // The wrapper is added as the dialog's content at full size, and the dialog is then
            // shown.
            this.dialog.AddContentView(wrapper, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            this.dialog.Show();
        }

        /// <summary>
        /// Turns the shared container into a popup 400 px wide that wraps its content height and is
        /// pinned to the top-right. The negative top margin pulls it 22 px upward. The padding
        /// keeps the content clear of the background's edges.
        /// </summary>
        private void StyleTabletHistoryView()
        {
            var historyWidth = 400;
            var historyLayout = new FrameLayout.LayoutParams(historyWidth, FrameLayout.LayoutParams.WrapContent)
            {
                TopMargin = -22,
                RightMargin = 10,
                BottomMargin = 10,
                Gravity = GravityFlags.Right | GravityFlags.Top
            };
            this.historyContainer.LayoutParameters = historyLayout;
            this.historyContainer.SetPadding(10, 15, 10, 10);

            var relHeight = 0.66f;
            // The background is an ArrowRoundedRectangle with its arrow on the top edge; one of
            // its arguments is 10 multiplied by FlowApplication.DeviceScaleFactor.
            this.historyContainer.Background = new ArrowRoundedRectangle(this.activity, FlowApplication.DeviceScaleFactor, Color.White,
                FlowApplication.DeviceScaleFactor * 10, ArrowRoundedRectangle.ArrowSide.Top, relHeight);
        }
    }
}
