/*
 * Draws a button as a filled rectangle with a centred white icon and a bold white label below it,
 * inside whatever rectangle the caller passes to OnDraw. OnDraw remembers that rectangle, and both
 * touch handlers hit-test against it. Until OnDraw has run once, no touch registers. HandleHotspot
 * sets a holding flag that switches the fill to the hold colour on the next draw. HandleClick
 * clears the flag and runs the action only if the touch lands inside. A single Paint is reused for
 * measuring, filling and text.
 */
using System;
using System.Drawing;
using AndroidX.Core.Content;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Lang;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using static Android.Graphics.Paint;
using static ElbeRix.Framework.Util.MaybeExtensions;
using Rect = Android.Graphics.Rect;

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public class SwipeButton : IDisposable
    {
        private RectF _buttonClickRegion;
        private bool _holding;
        private readonly Context _context;
        private readonly string _text;
        private readonly int _color;
        private readonly int _holdColor;
        private readonly int _resId;
        private readonly float HorizontalPadding;
        private readonly Action _clickListener;
        private readonly Paint _paint;
        public float IntrinsicWidth { get; }

        public SwipeButton(Context context, string text, int color, int holdColor, int resId, Action clickListener)
        {
            DisplayMetrics deviceMetrics =  context.Resources.DisplayMetrics;
            // On denser screens the padding doubles, so at density 3 a label 80 px wide gives an
            // IntrinsicWidth of 80 + 2 × 50 = 180.
            HorizontalPadding = deviceMetrics.Density >= 2f ? 50f : 25f;
            _context = context;
            _text = text;
            _color = color;
            _holdColor = holdColor;
            _resId = resId;
            _clickListener = clickListener;
            _paint = new Paint();
            // SetTextData reads _text and _context, so it must run after those fields are
            // assigned.
            IntrinsicWidth = SetTextData(_paint).Width() + (2f * HorizontalPadding);
        }

        public void OnDraw(global::Android.Graphics.Canvas c, RectF rect)
        {
            _paint.Color = new global::Android.Graphics.Color(_holding ? _holdColor : _color);
            c.DrawRect(rect, _paint);
            // This call resets the paint colour to white after the fill, so the label is drawn
            // white over either fill colour.
            var bounds = SetTextData(_paint);
            // From API level 34 the scale comes from converting 1 dip to pixels rather than from
            // ScaledDensity.
            var scaledDensity = Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake
                    ? TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, _context.Resources.DisplayMetrics)
                    : _context.Resources.DisplayMetrics.ScaledDensity;
            // The int cast truncates before multiplying, so a scale of 2.75 yields 2 × 24 = 48 px.
            var icon = ContextCompat.GetDrawable(_context, _resId)!.ToBitMap(global::Android.Graphics.Color.White.ToSome(), (int)scaledDensity * 24)!;
                
            var iconLeftOffset = (rect.Width() - icon.Width) / 2f;
            // With a rectangle 200 px high and a 48 px icon, the offset is (200 − 96) / 1.75 ≈
            // 59.4 px.
            var iconTopOffset = (rect.Height() - icon.Height * 2) / 1.75f;
            // With centred alignment, x is the text midpoint, and the baseline sits 2 dp plus the
            // text height below the icon's bottom edge.
            c.DrawText(_text, rect.Left + rect.Width() / 2, rect.Top + Shared.Util.ViewExtensions.DpToPx(_context,2f) + iconTopOffset + bounds.Height() + icon.Height, _paint);
            c.DrawBitmap(icon, rect.Left + iconLeftOffset, rect.Top + iconTopOffset, null);
            _buttonClickRegion = rect;
        }

        private Rect SetTextData(Paint paint)
        {
            var bounds = new Rect();
            var scaledDensity = Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake ? TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, _context.Resources.DisplayMetrics) : _context.Resources.DisplayMetrics.ScaledDensity;
            paint.Color = global::Android.Graphics.Color.White;
            paint.TextSize = scaledDensity * 14f;
            paint.TextAlign = Align.Center;
            paint.SetTypeface(Typeface.DefaultBold);
            paint.GetTextBounds(_text, 0, _text.Length, bounds);
            return bounds;
        }

        public void HandleClick(MotionEvent e)
        {
            // The hold state is cleared on every release, inside or outside the region.
            _holding = false;
            if (_buttonClickRegion?.Contains(e.GetX(), e.GetY()) == true)
            {
                _clickListener.Invoke();
            }
        }

        public void HandleHotspot(MotionEvent e)
        {
            if (_buttonClickRegion?.Contains(e.GetX(), e.GetY()) == true)
            {
                _holding = true;
            }
        }

        public void Dispose()
        {
            _buttonClickRegion?.Dispose();
            _paint?.Dispose();
        }
    }
}
