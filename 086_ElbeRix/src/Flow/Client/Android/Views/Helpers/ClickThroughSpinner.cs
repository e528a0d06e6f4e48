/*
 * Spinner that returns false from touch handling while disabled, so the touch is not consumed and
 * can reach enclosing views.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    // spinner area when disabled do not consume touch event
    class ClickThroughSpinner : Spinner
    {
        public ClickThroughSpinner(Context context)
            : base(context)
        { }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
                return false;
            return base.OnTouchEvent(e);
        }
    }
}
