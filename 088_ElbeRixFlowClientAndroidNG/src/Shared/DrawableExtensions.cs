using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
	public static class DrawableExtensions
	{
		public static Drawable CombineDrawables(this Context context, int mainIcon, int addIcon, int percentage = 100)
		{
			var drawable = ContextCompat.GetDrawable(context, mainIcon);
			var addDrawable = ContextCompat.GetDrawable(context, addIcon);

			// The offset is a percentage of the main icon's size, converted through dp and back to
			// px; at the default 100 the added icon's top-left inset equals the full main icon
			// size.
			var width = Util.ViewExtensions.PxToDpFloat(context, drawable.IntrinsicWidth) / 100 * percentage;
			var height = Util.ViewExtensions.PxToDpFloat(context, drawable.IntrinsicHeight) / 100 * percentage;

			var layerDrawable = new LayerDrawable(new[] { drawable, addDrawable });
			layerDrawable.SetLayerInset(0, 0, 0, 0, 0);
			// Layer 1 is inset only from the top and left, so the added icon sits toward the
			// bottom-right corner.
			layerDrawable.SetLayerInset(1, Util.ViewExtensions.DpToPx(context, width), Util.ViewExtensions.DpToPx(context, height), 0, 0);

			var iconRadius = Util.ViewExtensions.DpToPx(context, 4.0f);
			// Negative left/top and positive right/bottom insets of 4 dp shift the combined image
			// up and left by that amount.
			return new InsetDrawable(layerDrawable, -iconRadius, -iconRadius, iconRadius, iconRadius);
		}

		/// <summary>
		/// A supplied color tints the drawable itself before drawing. A size above zero forces a
		/// square bitmap of that size; otherwise the intrinsic size is used.
		/// </summary>
		public static Bitmap ToBitMap(this Drawable drawable, IMaybe<Color> color, int size = 0)
		{
			color.IfSome(c => drawable.SetTint((int)c));

			// An untinted bitmap drawable returns its own bitmap, so the size argument is ignored
			// on this path.
			if (color.IsNone() && drawable is BitmapDrawable bitmapDrawable && bitmapDrawable.Bitmap != null)
			{
				return bitmapDrawable.Bitmap;
			}

			var bitmap = drawable.CreateBitmap(width: size > 0 ? size : drawable.IntrinsicWidth, height: size > 0 ? size : drawable.IntrinsicHeight);

			var canvas = new Canvas(bitmap);
			drawable.SetBounds(0, 0, size > 0 ? size : canvas.Width, size > 0 ? size : canvas.Height);
			drawable.Draw(canvas);

			return bitmap;
		}

		static Bitmap CreateBitmap(this Drawable drawable, int width, int height)
		{
			// Drawables with no intrinsic size, such as plain color drawables, report -1. They get
			// a 1x1 bitmap when no size is given because CreateBitmap rejects sizes of zero or less.
			if (width <= 0 || height <= 0)
			{
				return Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
			}
			return Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
		}
	}
}
