/*
 * Captures a finger-drawn signature in an offscreen bitmap and passes it in and out as PNG bytes.
 * Touch events build a smoothed path that OnDraw shows live over the bitmap. On release the path
 * is painted into the bitmap through the canvas field and then reset. GetPngData and OnDraw need
 * canvasBitmap, which OnSizeChanged or SetPngData creates first.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Content;
using Android.Util;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Core.Contracts;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	public class SignatureCapture : View, IExecutionControl
	{
		const float TouchTolerance = 4f;
		Canvas canvas;
		Path path;
		Paint bitmapPaint;
		Paint paint;
		float mX, mY;
		Bitmap canvasBitmap;

		public SignatureCapture(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			path = new Path();
			bitmapPaint = new Paint(PaintFlags.Dither);
			paint = new Paint
			{
				AntiAlias = true,
				Dither = true,
				StrokeJoin = Paint.Join.Round,
				StrokeCap = Paint.Cap.Round,
				StrokeWidth = 8
			};
			paint.SetStyle(Paint.Style.Stroke);
		}

		public async Task<byte[]> GetPngData()
		{
			var stream = new System.IO.MemoryStream();
			// PNG is lossless, so the compressor ignores the quality argument of 0.
			await canvasBitmap.CompressAsync(Bitmap.CompressFormat.Png, 0, stream);
			return stream.ToArray();
		}

		public async Task SetPngData(byte[] data)
		{
			if(data != null && data.Length > 0)
			{
				canvasBitmap = await BitmapFactory.DecodeByteArrayAsync(data, 0, data.Length, new BitmapFactory.Options());
				// Decoded bitmaps are immutable, so a mutable RGB565 copy is made for the new
				// Canvas to draw into.
				canvasBitmap = canvasBitmap.Copy(Bitmap.Config.Rgb565, true);
				canvas = new Canvas(canvasBitmap);
			}
			else
			{
				// Null or empty data clears an existing canvas to white. With no canvas yet, only
				// the redraw is requested.
				if (canvas != null)
				{
					canvas.DrawColor(Color.White);
				}
			}
			Invalidate();
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			// Every size change creates a new white bitmap and copies earlier strokes and
			// loaded data onto it.
			var oldBitmap = canvasBitmap;
			canvasBitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Rgb565);
			canvas = new Canvas(canvasBitmap);
			canvas.DrawColor(Color.White);
			if (oldBitmap != null)
			{
				canvas.DrawBitmap(oldBitmap, 0, 0, bitmapPaint);
			}
		}

		protected override void OnDraw(Canvas canvas)
		{
			canvas.DrawColor(Color.White);
			canvas.DrawBitmap(canvasBitmap, 0, 0, bitmapPaint);
			canvas.DrawPath(path, paint);
		}

		void TouchStart(float x, float y)
		{
			path.Reset();
			path.MoveTo(x, y);
			mX = x;
			mY = y;
		}

		void TouchMove(float x, float y)
		{
			var dx = Math.Abs(x - mX);
			var dy = Math.Abs(y - mY);
			if (dx >= TouchTolerance || dy >= TouchTolerance)
			{
				// Each step draws a curve controlled by the last point and ending at the midpoint
				// to the new one. For example, from (10,10) to (20,10), dx is 10, so the curve
				// ends at (15,10). Moves under 4 pixels on both axes are skipped.
				path.QuadTo(mX, mY, (x + mX) / 2, (y + mY) / 2);
				mX = x;
				mY = y;
			}
		}

		void TouchUp()
		{
			if (path.IsEmpty)
			{
				// A tap without movement leaves the path with no segments, so a small circle of
				// radius 2 marks a dot.
				path.AddCircle(mX - 1, mY - 1, 2, Path.Direction.Ccw);
			}
			path.LineTo(mX, mY);
			canvas.DrawPath(path, paint);
			path.Reset();
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			var x = e.GetX();
			var y = e.GetY();

			switch (e.Action) {
			case MotionEventActions.Down:
				TouchStart(x, y);
				Invalidate();
				break;
			case MotionEventActions.Move:
				TouchMove(x, y);
				Invalidate();
				break;
			case MotionEventActions.Up:
				TouchUp();
				Invalidate();
				break;
			}
			return true;
		}
	}
}
