using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.TextBoxControls
{
    /// <summary>
    /// Holds one control (a text box, a combo box) filling its padding; the border is drawn in
    /// HighlightColor while that control has the focus.
    /// </summary>
    public class StyledControl : UserControl
    {
        private Control control;

        public Color HighlightColor { get; set; }

        public void SetControl(Control control)
        {
            this.control = control;
            control.Dock = DockStyle.Fill;
            control.Font = Font;
            control.GotFocus += (sender, args) => Invalidate();
            control.LostFocus += (sender, args) => Invalidate();
            Controls.Add(control);
        }

        public Control GetControl() => control;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (control != null && control.Focused)
            {
                using var pen = new Pen(HighlightColor, 2);
                e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
            }
        }
    }
}
