using Android.Content;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    // ClickThroughRadioButton
    // radio group area when disabled do not consume touch event to pass through outer context
    class ClickThroughRadioButton : RadioButton
    {
        public ClickThroughRadioButton(Context context)
            : base(context)
        { }

        /// <summary>
        /// Returning false while disabled lets the touch reach the enclosing view instead of being
        /// swallowed.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
                return false;
            return base.OnTouchEvent(e);
        }
    }
}
