/*
 * Turns an optional colour code into a single-state tint list. The empty state array matches every
 * view state, and a missing colour yields one shared transparent list.
 */
using Android.Content.Res;
using Android.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public static class ColorCodeToTintListConverter
    {
        private static readonly ColorStateList TransparentColorStateList = new ColorStateList(new[] { new int[0] }, new[] { (int)Color.Transparent });
        public static ColorStateList ToColorStateList(IMaybe<ColorCode> colorCode) =>
            colorCode.Select(c => new ColorStateList(new[] { new int[0] }, new[] { (int)c.ToAndroidColor() })).Otherwise(TransparentColorStateList);
    }
}
