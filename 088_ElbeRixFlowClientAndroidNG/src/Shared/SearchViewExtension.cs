/*
 * Recolors a SearchView to suit a banner color: colorMixer derives the text color, which is
 * applied to the search icon, the close icon and the query text. Icons are tinted with SrcIn,
 * through BlendModeColorFilter on API 29 and later and the PorterDuff overload below that. Icons
 * not found are skipped.
 */
using System;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class SearchViewExtension
    {
        public static void SetSearchViewAppropriateColor(this SearchView searchView, ColorCode bannerColorCode, IColorMixer colorMixer)
        {
            var textColorCode = colorMixer.CreateTextColor(bannerColorCode);
            using var iconView = searchView.FindViewById<ImageView>(Resource.Id.search_button);
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
            {
                iconView?.Drawable?.SetColorFilter(new global::Android.Graphics.BlendModeColorFilter(
                    textColorCode.ToAndroidColor(), global::Android.Graphics.BlendMode.SrcIn));
            }
            else
            {
                iconView?.Drawable?.SetColorFilter(textColorCode.ToAndroidColor(), global::Android.Graphics.PorterDuff.Mode.SrcIn);
            }
            using var xView = searchView.FindViewById<ImageView>(Resource.Id.search_close_btn);
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
            {
                xView?.Drawable?.SetColorFilter(new global::Android.Graphics.BlendModeColorFilter(
                    textColorCode.ToAndroidColor(), global::Android.Graphics.BlendMode.SrcIn));
            }
            else
            {
                xView?.Drawable?.SetColorFilter(textColorCode.ToAndroidColor(), global::Android.Graphics.PorterDuff.Mode.SrcIn);
            }
            using var queryView = searchView.FindViewById<AutoCompleteTextView>(Resource.Id.search_src_text);
            queryView.SetTextColor(textColorCode.ToAndroidColor());
            // The hint is white at alpha 75 of 255 for white text; any other text color gets black
            // at the same alpha.
            queryView.SetHintTextColor(textColorCode.Equals(ColorCode.White)
                ? new global::Android.Graphics.Color(255, 255, 255, 75)
                : new global::Android.Graphics.Color(0, 0, 0, 75));
        }
    }
}
