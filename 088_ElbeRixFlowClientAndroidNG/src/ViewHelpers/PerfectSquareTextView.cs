using Android.Content;
using Android.Util;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.NG.ViewHelpers
{
    /// <summary>
    /// A text view as high as it is wide (a colour mark of a row).
    /// </summary>
    public class PerfectSquareTextView : TextView
    {
        public PerfectSquareTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
    }
}
