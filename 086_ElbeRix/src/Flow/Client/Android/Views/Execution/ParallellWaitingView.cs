/*
 * Gives the parallel-waiting layout margins that depend on orientation. In landscape the side
 * margins come from a shared helper; in portrait they are fixed. The margins apply only when a
 * caller invokes SetResponsiveMargin.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.View.Accessibility;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.UserSteps;

namespace ElbeRix.Flow.Client.Android.Views.Execution
{
    public class ParallellWaitingView : RelativeLayout
    {

        public ParallellWaitingView(Context context, IAttributeSet attrs) : base(context,attrs)
        {
        }

        /// <summary>
        /// The layout parameters are replaced on each call, so any margins set earlier are
        /// discarded.
        /// </summary>
        public void SetResponsiveMargin()
        {
            var marginLayoutParams = new FrameLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            if (Resources.Configuration.Orientation == Orientation.Landscape)
            {
                // The helper's margin plus 24 px on each side. For example, a margin of 100 gives
                // 124 px left and right, with 5 px top and bottom.
                var margin = ResponsvieViewHelper.GetMargin();
                marginLayoutParams.SetMargins(margin + 24, 5, margin + 24, 5);
            }
            else
            {
                // In portrait there are fixed 29 px sides and 5 px top and bottom.
                marginLayoutParams.SetMargins(29, 5,29, 5);
            }
            LayoutParameters = marginLayoutParams;
        }
    }
}
