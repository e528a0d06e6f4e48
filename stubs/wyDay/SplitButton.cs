// Stand-in for wyDay's SplitButton (the package is not served here): the members the designer
// controls (048) use. A button with a drop-down arrow on its right; a click shows SplitMenuStrip
// under the button.
using System.Drawing;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public class SplitButton : Button
    {
        private const int SplitWidth = 14;

        public ContextMenuStrip SplitMenuStrip { get; set; }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            SplitMenuStrip?.Show(this, new Point(0, Height));
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (SplitMenuStrip == null)
                return;
            int x = Width - SplitWidth / 2 - 3, y = Height / 2 - 1;
            pevent.Graphics.FillPolygon(Brushes.Black, new[] { new Point(x - 3, y), new Point(x + 4, y), new Point(x, y + 4) });
        }
    }
}
