/*
 * Paints a day cell's background markers from a DayInfo that is read again through the delegate on
 * each Draw, so the drawable follows the cell's current state without being rebuilt. One Paint is
 * reused and restyled between the shapes, so the alpha and colour filter set on the drawable apply
 * to all of them.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ElbeRix.Droid.CalendarControl
{
    /// <summary>
    /// Draws the markers behind a day number: a filled circle for the selected day, a light circle
    /// for a day with contents, a ring for today and the underline colour below the number.
    /// </summary>
    class TextViewIndicatorsDrawable : Drawable
    {
        private readonly Func<DayInfo> _dayInfo;
        private readonly Context _context;
        private readonly Paint _paint = new Paint { AntiAlias = true };

        public TextViewIndicatorsDrawable(Func<DayInfo> dayInfo, Context context)
        {
            _dayInfo = dayInfo;
            _context = context;
        }

        public DayInfo DayInfo => _dayInfo();

        public override void Draw(Canvas canvas)
        {
            var info = _dayInfo();
            // Half the shorter side less 2 dp converted by DpToPx; if 2 dp is 4 px, a 40 by 48 px
            // cell gives 20 − 4 = 16 px, which keeps the circle inside the cell.
            var radius = Math.Min(Bounds.Width(), Bounds.Height()) / 2f - _context.DpToPx(2);

            // The filled circle for Selected or Highlighted is drawn first, so today's ring and
            // the underline land on top of it.
            if (info.State != DayState.None)
            {
                _paint.SetStyle(Paint.Style.Fill);
                _paint.Color = info.State == DayState.Selected ? Color.ParseColor("#1565c0") : Color.ParseColor("#cfd8dc");
                canvas.DrawCircle(Bounds.CenterX(), Bounds.CenterY(), radius, _paint);
            }

            if (info.IsToday)
            {
                // The style and width are set again here because the shared Paint keeps whatever
                // the previous shape set.
                _paint.SetStyle(Paint.Style.Stroke);
                _paint.StrokeWidth = _context.DpToPx(1);
                _paint.Color = Color.ParseColor("#1565c0");
                canvas.DrawCircle(Bounds.CenterX(), Bounds.CenterY(), radius, _paint);
            }

            // Drawn only when UnderlinedColor holds a value: a 3 dp bar along the bottom edge,
            // across the full cell width.
            info.UnderlinedColor.IfSome(color =>
            {
                _paint.SetStyle(Paint.Style.Fill);
                _paint.Color = color;
                canvas.DrawRect(Bounds.Left, Bounds.Bottom - _context.DpToPx(3), Bounds.Right, Bounds.Bottom, _paint);
            });
        }

        public override void SetAlpha(int alpha) => _paint.Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter) => _paint.SetColorFilter(colorFilter);
    }
}
