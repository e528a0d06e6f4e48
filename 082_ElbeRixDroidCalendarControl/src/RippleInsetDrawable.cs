using Android.Content;
using Android.Graphics.Drawables;

namespace ElbeRix.Droid.CalendarControl
{
    /// <summary>
    /// The ripple mask of a day cell, inset by the given dp on every side.
    /// </summary>
    public class RippleInsetDrawable : InsetDrawable
    {
        public RippleInsetDrawable(Drawable drawable, float insetDp, Context context) : base(drawable, context.DpToPx(insetDp))
        {
        }
    }
}
