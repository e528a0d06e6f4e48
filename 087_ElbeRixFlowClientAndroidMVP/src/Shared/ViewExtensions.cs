/*
 * Returns a view's rectangle in screen coordinates; a 50×30 view at screen point (100, 200) gives
 * Rect(100, 200, 150, 230).
 */
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {

	public static class ViewExtensions {
		public static Rect GetBoundingBox(this global::Android.Views.View view) {
			var position = new int[2];
			view.GetLocationOnScreen(position);

			return new Rect(position[0], position[1], position[0] + view.Width, position[1] + view.Height);
		}
	}
}
