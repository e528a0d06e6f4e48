/*
 * Tints every compound drawable of a TextView with one color using SrcIn. The color is either
 * given directly or a color resource id resolved through the view's context; empty drawable slots
 * are skipped.
 */
using System.Linq;
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class TextViewExtensions
    {
        public static void SetCompoundDrawableColors(this TextView view, int resId)
        {
            view.SetCompoundDrawableColors(new Color(ContextCompat.GetColor(view.Context, resId)));
        }

        public static void SetCompoundDrawableColors(this TextView view, Color color)
        {
            view.GetCompoundDrawables()
                .Where(d => d != null)
                .ForEach(d =>
                {
                    d.SetColorFilter(new PorterDuffColorFilter(color, PorterDuff.Mode.SrcIn));
                });
        }
    }
}
