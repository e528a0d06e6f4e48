/*
 * Draws a one-pixel black dotted line through the middle of the control, horizontal when it is
 * wider than tall and vertical otherwise; the control takes no focus and allows a transparent back
 * color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    public class DottedLineControl : Control
    {
        /// <summary>
        /// Static, so every instance shares one pen.
        /// </summary>
        private static Pen pen = new Pen(Brushes.Black, 1) { DashStyle = DashStyle.Dot };

        public DottedLineControl()
        {
            SetStyle(ControlStyles.Selectable, false);//不显示控件的焦点。
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width > Height)
                e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
            else
                e.Graphics.DrawLine(pen, Width / 2, 0, Width / 2, Height);
        }
    }
}
