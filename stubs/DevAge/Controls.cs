// Stand-in for DevAge's Windows Forms controls (see ContentAlignment.cs): the members the installer
// (060) uses — a separator line, a clickable label and a text box with a button beside it.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevAge.Windows.Forms
{
    public enum LineStyle
    {
        Horizontal,
        Vertical,
    }

    /// <summary> A two-coloured (etched) separator line across or down the control. </summary>
    public class Line : Control
    {
        public LineStyle LineStyle { get; set; } = LineStyle.Horizontal;
        public Color FirstColor { get; set; } = SystemColors.ControlDark;
        public Color SecondColor { get; set; } = SystemColors.ControlLightLight;
        public DashStyle DashStyle { get; set; } = DashStyle.Solid;

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var first = new Pen(FirstColor) { DashStyle = DashStyle })
            using (var second = new Pen(SecondColor) { DashStyle = DashStyle })
            {
                if (LineStyle == LineStyle.Horizontal)
                {
                    e.Graphics.DrawLine(first, 0, 0, Width, 0);
                    e.Graphics.DrawLine(second, 0, 1, Width, 1);
                }
                else
                {
                    e.Graphics.DrawLine(first, 0, 0, 0, Height);
                    e.Graphics.DrawLine(second, 1, 0, 1, Height);
                }
            }
        }
    }

    /// <summary> A label drawn with the given alignment and an optional border, clicked like a link. </summary>
    public class LinkLabel : Control
    {
        public Color BorderColor { get; set; } = Color.Black;
        public double BorderRound { get; set; }
        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; } = DevAge.Drawing.ContentAlignment.MiddleLeft;

        public LinkLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var a = (int)TextAlignment;
            var flags = (a & 0x111) != 0 ? TextFormatFlags.Left : (a & 0x222) != 0 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
            flags |= a < 16 ? TextFormatFlags.Top : a < 256 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, flags);
        }
    }

    /// <summary> A text box with a small "..." button at its right. </summary>
    public class DevAgeTextBoxButton : UserControl
    {
        public TextBox TextBox { get; } = new TextBox { Dock = DockStyle.Fill };
        public Button Button { get; } = new Button { Dock = DockStyle.Right, Width = 24, Text = "..." };

        public DevAgeTextBoxButton()
        {
            Controls.Add(TextBox);
            Controls.Add(Button);
        }
    }
}
