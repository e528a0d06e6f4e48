/*
 * Converts between the presenter's RGB ColorCode and Android colors. The Android color is always
 * fully opaque, and the alpha channel is dropped on the way back.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.NG {
	public static class ColorCodeExtensions {
		public static Color ToAndroidColor(this ColorCode colorCode) =>
			new Color(colorCode.Red, colorCode.Green, colorCode.Blue);

		public static ColorDrawable ToAndroidColorDrawable(this ColorCode colorCode) =>
			new ColorDrawable(colorCode.ToAndroidColor());

		public static ColorCode ToColorCode(this Color color) =>
			new ColorCode(color.R, color.G, color.B);
	}
}
