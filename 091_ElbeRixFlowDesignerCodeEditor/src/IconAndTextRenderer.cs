/*
 * Draws an icon followed by one line of text, both vertically centered in a box whose size Measure
 * computes with 4 px margins around and between them. Measure uses TextRenderer sizes, while
 * Render centers the text with the Graphics.MeasureString height and draws it with TextRenderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>
    /// Icon と Text を描画します。
    /// </summary>
    public static class IconAndTextRenderer
    {
        private static int margin = 4;

        public static void Render(int x, int y, Image icon, string text, Font font, Graphics graphics)
        {
            Render(x, y, icon, text, font, graphics, Color.Black);
        }

        public static void Render(int x, int y, Image icon, string text, Font font, Graphics graphics, Color textColor)
        {
            Size size = Measure(icon, text, font);

            // The box height comes from Measure and the icon is centered in it. Example: a 16 px
            // icon with 13 px text gives a height of 24 and an icon top of y + 12 - 8, so y + 4.
            graphics.DrawImage(icon, x + margin, y + size.Height / 2 - icon.Height / 2);

            // The text starts after the left margin, the icon and one gap: 2 times 4 plus the icon
            // width.
            int textLeft = 2 * margin + icon.Width;
            SizeF textSize = graphics.MeasureString(text, font);
            TextRenderer.DrawText(graphics, text, font, new Point(x + textLeft, (int) (y + size.Height / 2 - textSize.Height / 2)), textColor);
        }

        public static void Render(int x, int y, Image icon, string text, Font font, Graphics graphics, FontStyle style)
        {
            // Draws in black with a temporary styled font, disposed after drawing.
            using (var styled = new Font(font, style))
                Render(x, y, icon, text, styled, graphics);
        }

        public static Size Measure(Image icon, string text, Font font, Graphics graphics, FontStyle style)
        {
            // Measures with a temporary styled copy of the font.
            using (var styled = new Font(font, style))
                return Measure(icon, text, styled);
        }

        public static Size Measure(Image icon, string text, Font font)
        {
            // Example: a 16 by 16 icon and 50 by 13 text give 4 + 16 + 4 + 50 + 4 = 78 px wide and
            // 4 + 16 + 4 = 24 px tall.
            Size textSize = TextRenderer.MeasureText(text, font);
            Size iconSize = icon.Size;

            return new Size(
                margin + iconSize.Width + margin + textSize.Width + margin,
                margin + Math.Max(iconSize.Height, textSize.Height) + margin);
        }
    }
}
