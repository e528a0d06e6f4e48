/*
 * Paints a filled circle with an outlined ring behind a TextView's text, then lets the base class
 * draw the text on top. Both colours are parsed from string properties on every draw, and each
 * falls back to white when parsing throws.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	public class ColorBadge : TextView
	{
		readonly int STROKE_WIDTH = 2;

		public ColorBadge (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public string BadgeBackColor { get; set; }
		public string BadgeStrokeColor { get; set; }

		protected override void OnDraw (Canvas canvas)
		{
			// The circle is centred at (radius, radius), with its radius set to half the canvas
			// width.
			float radius = canvas.Width / 2f;
			DrawBadgeBackground (canvas, radius);

			base.OnDraw (canvas);
		}

		private void DrawBadgeBackground (Canvas canvas, float radius)
		{
			int strokeWith = this.DpToPx (STROKE_WIDTH);
			// The inset is half the stroke, because a stroke is centred on its path; this keeps
			// the ring inside the fill. The division is integer division, so a 3 px stroke insets
			// by 1 px.
			float insetRadius = radius - strokeWith / 2;
			Color badgeBackColor;
	
			try {
				badgeBackColor = Color.ParseColor (BadgeBackColor);
			} catch (Exception) {
				badgeBackColor = Color.White;
			}

			Color badgeStrokeColor;
			try {
				badgeStrokeColor = Color.ParseColor (BadgeStrokeColor);
			} catch (Exception) {
				badgeStrokeColor = Color.White;
			}

			Paint backgroundPaint = new Paint () {

				Color = badgeBackColor,
				AntiAlias = true
			};
			Paint strokePaint = new Paint () {

				Color = badgeStrokeColor,
				StrokeWidth = strokeWith,
				AntiAlias = true
			};

			strokePaint.SetStyle (Paint.Style.Stroke);

			// The fill is drawn first so that the ring is painted over its edge.
			canvas.DrawCircle (radius, radius, radius, backgroundPaint);
			canvas.DrawCircle (radius, radius, insetRadius, strokePaint);
		}
	}
}
