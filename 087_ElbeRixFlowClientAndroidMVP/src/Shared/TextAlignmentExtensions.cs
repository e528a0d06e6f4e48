/*
 * Maps the presenter's text alignment onto Android gravity and ellipsis placement; unlisted
 * alignments default to left gravity and end truncation.
 */
using Android.Text;
using Android.Views;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public static class TextAlignmentExtensions {
		public static GravityFlags ToGravity(this TextAlignment alignment) =>
			alignment switch {
				TextAlignment.Left => GravityFlags.Left,
				TextAlignment.Right => GravityFlags.Right,
				TextAlignment.Center => GravityFlags.CenterHorizontal,
				_ => GravityFlags.Left
			};

		/// <summary>
		/// Right-aligned text is cut at its start so that its right end stays visible.
		/// </summary>
		public static TextUtils.TruncateAt ToTruncateAt(this TextAlignment alignment) =>
			alignment switch {
				TextAlignment.Right => TextUtils.TruncateAt.Start,
				_ => TextUtils.TruncateAt.End
			};
	}
}
