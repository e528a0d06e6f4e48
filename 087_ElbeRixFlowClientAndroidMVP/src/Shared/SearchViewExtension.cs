/*
 * Tints a SearchView so it stays readable on a banner of the given color. The color mixer derives
 * one text color from the banner color, and that color is applied to the search icon, the close
 * icon and the query text. The hint gets a translucent color chosen from it.
 */
using Android.Graphics;
using AndroidX.AppCompat.Widget;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public static class SearchViewExtension {
		public static void SetSearchViewAppropriateColor(this SearchView searchView, ColorCode bannerColorCode,
			IColorMixer colorMixer) {

			var textColor = colorMixer.CreateTextColor(bannerColorCode);
			using (var searchViewButtonView = searchView.FindViewById<global::Android.Widget.ImageView>(Resource.Id.search_button)) {
				searchViewButtonView.Drawable.SetColorFilter(textColor.ToAndroidColor(), PorterDuff.Mode.SrcIn);

				using (var searchViewCloseButtonView =
					searchView.FindViewById<global::Android.Widget.ImageView>(Resource.Id.search_close_btn)) {

					searchViewCloseButtonView.Drawable.SetColorFilter(textColor.ToAndroidColor(), PorterDuff.Mode.SrcIn);

					using (var searchViewCloseTextView =
						searchView.FindViewById<global::Android.Widget.AutoCompleteTextView>(Resource.Id.search_src_text)) {

						searchViewCloseTextView.SetTextColor(textColor.ToAndroidColor());
						// The hint uses alpha 75 of 255: light when the text color is white, and
						// dark for any other text color.
						searchViewCloseTextView.SetHintTextColor(textColor.Equals(ColorCode.White)
							? new Color(255, 255, 255, 75)
							: new Color(0, 0, 0, 75));
					}
				}
			}
		}
	}
}
