using Android.Content;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    // edittext area when disabled do not consume touch event
    class ClickThroughEditText : EditText
    {
        public ClickThroughEditText(Context context)
            : base(context)
        { }

        /// <summary>
        /// When disabled, the touch is not consumed, so it passes to the parent.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return Enabled && base.OnTouchEvent(e);
        }
    }
}
