// Stand-in for DevAge's drawing utilities (see ContentAlignment.cs): the member 048 calls.
using System;
using System.Drawing;

namespace DevAge.Drawing
{
    public static class Utilities
    {
        /// <summary>
        /// Lightens the colour toward white by a positive percentage (0.1 = 10 %) or darkens it
        /// toward black by a negative one; alpha is kept.
        /// </summary>
        public static Color CalculateLightDarkColor(Color color, float percentage)
        {
            int Shift(int c) => (int)Math.Round(Math.Max(0, Math.Min(255, percentage >= 0 ? c + (255 - c) * percentage : c * (1 + percentage))));
            return Color.FromArgb(color.A, Shift(color.R), Shift(color.G), Shift(color.B));
        }
    }
}
