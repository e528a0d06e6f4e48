/*
 * Turns an optional ColorCode into an Android ColorStateList for tinting, falling back to one
 * shared transparent list when no code is present.
 */
using Android.Content.Res;
using Android.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public static class ColorCodeToTintListConverter
    {
        public static ColorStateList ToColorStateList(IMaybe<ColorCode> colorCode)
        {
            return colorCode
                .Select(c => new ColorStateList(new[] {new int[] {}}, new int[] {c.ToAndroidColor()}))
                .Otherwise(TransparentColorStateList);
        }

        private static readonly ColorStateList TransparentColorStateList = new ColorStateList(new[] {new int[] { }}, new int[] {Color.Transparent});
    }
}
