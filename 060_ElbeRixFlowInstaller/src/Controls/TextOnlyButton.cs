/*
 * Draws a clickable text label without button chrome and colours its text by state: disabled,
 * pressed while hovered, hovered, or normal. The mouse overrides track hover and press in two
 * private flags and invalidate the control, so OnPaint redraws and DrawText picks the colour from
 * those flags. A WM_SETCURSOR handler shows the hand cursor over the control. When DrawLines is
 * set, the background is cleared to white and light grey lines give a tab look.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ElbeRix.Flow.Installer.Controls {
    public class TextOnlyButton : Control {
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;

        private const int WM_SETCURSOR = 0x0020;
        private const int IDC_HAND = 32649; // IDC_HAND (für HAND-Cursor)

        [System.Runtime.InteropServices.DllImport("user32.dll",
          CharSet = System.Runtime.InteropServices.CharSet.Auto,
          SetLastError = true)]
        private static extern System.IntPtr LoadCursor(System.IntPtr hInstance, int lpCursorName);

        [System.Runtime.InteropServices.DllImport("user32.dll",
          CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern System.IntPtr SetCursor(System.IntPtr hCursor);

        protected override void WndProc(ref Message m) {
            // Answering WM_SETCURSOR here without passing it to base keeps the default handling
            // from resetting the cursor, so the hand cursor shows while the pointer is over the
            // control.
            if (m.Msg == WM_SETCURSOR) {
                SetCursor(LoadCursor(System.IntPtr.Zero, IDC_HAND));
                m.Result = System.IntPtr.Zero;
            } else {
                base.WndProc(ref m);
            }
        }

        public TextOnlyButton() {
            // Not selectable, so clicking it does not move keyboard focus to it.
            SetStyle(ControlStyles.Selectable, false);
            ForeColor = Color.Gray;
            DisabledForeColor = Color.LightGray;
            HoverForeColor = Color.FromArgb(0, 192, 192);
            ActiveForeColor = Color.Black;
            DoubleBuffered = true;

        }

        [Category("Appearance")]
        [DisplayName("Hover ForeColor")]
        public Color HoverForeColor {
            get;
            set;
        }
        [Category("Appearance")]
        [DisplayName("Active ForeColor")]
        public Color ActiveForeColor {
            get;
            set;
        }
        [Category("Appearance")]
        [DisplayName("Disabled ForeColor")]
        public Color DisabledForeColor {
            get;
            set;
        }
        public bool DrawLines {
            get;
            set;
        }
        public bool SelectedTab {
            get;
            set;
        }
        TextFormatFlags CreateTextFormat() {
            // Left alignment needs no horizontal flag because left is the TextFormatFlags default,
            // and every case centres the text vertically.
            if (Alignment == StringAlignment.Near) return TextFormatFlags.VerticalCenter;
            if (Alignment == StringAlignment.Far) return TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
            return TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
        }
        /// <summary>
        /// hover is set only while enabled but is cleared on leave regardless, so leaving always
        /// drops the hover colour.
        /// </summary>
        bool hover, down;
        protected override void OnMouseEnter(System.EventArgs e) {
            if (Enabled)
                hover = true;
            Invalidate();
        }
        protected override void OnMouseLeave(System.EventArgs e) {
            hover = false;
            Invalidate();
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            if (Enabled) {
                down = true;
                Invalidate();
            }
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            if (Enabled) {
                down = false;
                Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs e) {
            if (DrawLines)
                e.Graphics.Clear(Color.White);
            DrawText(e);
            if (DrawLines) {
                Pen linePen = new Pen(Color.LightGray, 1F);
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // A selected tab is outlined on its left, top and right with the bottom left open,
                // and an unselected tab gets only a bottom line, drawn from -1 to Width + 1 so it
                // spans the whole width.
                if (SelectedTab) {
                    e.Graphics.DrawLine(linePen, 0, this.Bottom, 0, 0);
                    e.Graphics.DrawLine(linePen, 0, 0, Width - 2, 0);
                    e.Graphics.DrawLine(linePen, this.Width - 1, 0, this.Width - 1, this.Bottom);
                } else if (!SelectedTab) {

                    e.Graphics.DrawLine(linePen, -1, Height - 1, Width + 1, Height - 1);
                }
                linePen.Dispose();
            }
        }
        void DrawText(PaintEventArgs e) {
            Color foreColor = ForeColor;
            // This order sets the priority: disabled wins, then pressed while hovered, then
            // hovered. For example, pressing and then dragging out clears hover, so the text
            // returns to ForeColor even though down is still true.
            if (!Enabled)
                foreColor = DisabledForeColor;
            else if (down && hover)
                foreColor = ActiveForeColor;
            else if (hover)
                foreColor = HoverForeColor;
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, Width, Height), foreColor, BackColor,
                 CreateTextFormat());
        }
    }
}
