/*
 * A panel that fills its background with BackColor and outlines itself with a one-pixel
 * BorderColor frame.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
  public class ColoredPanel : Panel
  {
    public Color BorderColor { get; set; }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);

      using (SolidBrush sb = new SolidBrush(BackColor))
      {
        e.Graphics.FillRectangle(sb, ClientRectangle);
      }
      using (Pen p = new Pen(BorderColor))
      {
        // Subtracting one from width and height keeps the right and bottom edges of the outline
        // inside the client area.
        e.Graphics.DrawRectangle(p, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
      }
    }
  }
}
