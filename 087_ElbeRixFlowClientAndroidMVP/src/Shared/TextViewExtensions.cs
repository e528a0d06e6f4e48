/*
 * Tints every compound drawable of a TextView with one color, given either directly or as a color
 * resource resolved through the view's context. Empty drawable slots are skipped.
 */
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.Content;
using ElbeRix.Framework.Util;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public static class TextViewExtensions {
		public static void SetCompoundDrawableColors(this TextView view, int resId) =>
			SetCompoundDrawableColors(view, new Color(ContextCompat.GetColor(view.Context, resId)));

		public static void SetCompoundDrawableColors(this TextView view, Color color) =>
			view.GetCompoundDrawables()
				.Where(d => d != null)
				.ForEach(d => d.SetColorFilter(new PorterDuffColorFilter(color, PorterDuff.Mode.SrcIn)));
	}
}
