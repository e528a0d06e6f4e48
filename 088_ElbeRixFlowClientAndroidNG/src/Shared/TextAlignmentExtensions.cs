/*
 * Maps the presenter's TextAlignment to Android gravity and to the side where long text is
 * ellipsized.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using TextAlignment = ElbeRix.Flow.Client.Presenter.Shared.Typography.TextAlignment;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class TextAlignmentExtensions
    {
        public static GravityFlags ToGravity(this TextAlignment alignment)
        {
            // Values not listed fall back to left gravity.
            return alignment switch
            {
                TextAlignment.Left => GravityFlags.Left,
                TextAlignment.Right => GravityFlags.Right,
                TextAlignment.Center => GravityFlags.CenterHorizontal,
                _ => GravityFlags.Left
            };
        }
        
        public static TextUtils.TruncateAt ToTruncateAt(this TextAlignment alignment)
        {
            // Right-aligned text is cut at the start so its end stays visible; Center and any
            // other value are cut at the end.
            return alignment switch
            {
                TextAlignment.Left => TextUtils.TruncateAt.End,
                TextAlignment.Right => TextUtils.TruncateAt.Start,
                _ => TextUtils.TruncateAt.End
            };
        }
    }
}
