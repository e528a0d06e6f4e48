/*
 * Measures the pixel width a string would take when drawn, scaling the text size by the device
 * factor and truncating the width to an int.
 */
using Android.Graphics;
using Android.Text;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public static class ViewMeasurements
    {
        public static int GetTextWidth(string text, float textSize, Typeface typeface)
        {
            TextPaint paint = new TextPaint(PaintFlags.AntiAlias | PaintFlags.SubpixelText);
            paint.TextSize = textSize * FlowApplication.DeviceScaleFactor;
            paint.SetTypeface(typeface);
            return (int)paint.MeasureText(text);
        }
    }
}
