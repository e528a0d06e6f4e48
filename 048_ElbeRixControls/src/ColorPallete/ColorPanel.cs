/*
 * Draws one color box: the panel's BackColor fills a slightly inset rounded shape, outlined in
 * ForeColor over a ParentBackColor background, with an image centered on it when selected.
 * ForeColor serves as the border color, grey normally and black when the box is selected or under
 * the mouse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Controls.Properties;

namespace ElbeRix.Controls.ColorPallete
{
    public class ColorPanel : Panel
    {
        readonly Color boxBackgroundColor = Color.FromArgb(150, 150, 150);
        readonly Color boxHighlightedColor = Color.Black;
        readonly Color boxSelectionColor = Color.Black;

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Setting the flag also resets the border color, so a selection change shows
                // without waiting for the mouse to leave.
                isSelected = value;
                UpdateForeColor();
            }
        }
        public int Index { get; set; }
        public Color ParentBackColor { get; set; }

        public ColorPanel()
        {
            Paint += (s, args) => ColorPanel_Paint(args);
            MouseEnter += (s, args) => ForeColor = boxHighlightedColor;
            // Leaving restores grey or black according to selection, undoing the hover black.
            MouseLeave += (s, args) => UpdateForeColor();
        }

        private void UpdateForeColor()
        {
            ForeColor = IsSelected ? boxSelectionColor : boxBackgroundColor;
        }

        private void ColorPanel_Paint(PaintEventArgs args)
        {
            var rect = args.Graphics.VisibleClipBounds;

            using (var brush = new SolidBrush(ParentBackColor))
            {
                // Painting the parent color first covers the panel's own background around the
                // rounded corners.
                args.Graphics.FillRectangle(brush, args.Graphics.VisibleClipBounds);
            }

            // Insets by 1 at top and left and shrinks by 3, so a 20 by 20 box gets a 17 by 17
            // shape at (1, 1).
            var roundedRect = new RectangleF(rect.X + 1, rect.Y + 1, rect.Width - 3, rect.Height - 3);

            // draw background
            using (var graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddRoundRectangle(roundedRect, 1);
                using (var brush = new SolidBrush(BackColor))
                {
                    args.Graphics.FillPath(brush, graphicsPath);
                }
            }

            // draw border
            using (var graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddRoundRectangle(roundedRect, 1);
                using (var pen = new Pen(ForeColor))
                {
                    args.Graphics.DrawPath(pen, graphicsPath);
                }
            }

            if (IsSelected)
            {
                args.Graphics.DrawImageCentered(Resources.x, ClientRectangle);
            }
        }
    }
}
