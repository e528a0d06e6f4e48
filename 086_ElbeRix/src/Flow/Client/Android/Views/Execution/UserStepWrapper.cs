/*
 * Sets the layout margins of a user-step container by orientation. It applies them on attach and
 * again on each configuration change.
 */
using Android.Content;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;


namespace ElbeRix.Flow.Client.Android.Views.Execution
{
    class UserStepWrapper : LinearLayout
    {

        public UserStepWrapper(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // The margins are applied as soon as the view enters a window.
            SetResponsiveMargin();
        }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // After a rotation the margins are rebuilt for the new orientation.
            SetResponsiveMargin();
        }

        public void SetResponsiveMargin()
        {
            // New parameters are used on each call, so landscape keeps the default zero margins.
            var marginLayoutParams = new LayoutParams(
                ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            // Only outside landscape are 5 px margins set on all four sides.
            if (Resources.Configuration.Orientation != Orientation.Landscape)
            {
                marginLayoutParams.SetMargins(5, 5, 5, 5);
            }
            LayoutParameters = marginLayoutParams;
        }
    }
}
