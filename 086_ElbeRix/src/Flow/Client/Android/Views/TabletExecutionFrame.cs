/*
 * A plain FrameLayout subclass with the constructor needed to inflate it from layout XML.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views
{
    public class TabletExecutionFrame : FrameLayout
    {
        public TabletExecutionFrame(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
