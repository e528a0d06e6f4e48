using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;

namespace ElbeRix.Controls.Localization
{
    /// <summary>    
    /// Displays a generic <see cref="T:System.Windows.Forms.Control"/>.    
    /// </summary>    
    public class TextOnlyButton : Control
    {
        /// <summary>
        /// Handling WM_SETCURSOR here replaces the default arrow for the whole client area, so the
        /// Cursor property has no effect on this control.
        /// </summary>
        private const int WM_SETCURSOR = 0x0020;
        private const int IDC_HAND = 32649;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SetCursor(IntPtr hCursor);

        protected override void WndProc(ref Message m)
        {
            // Only Windows has user32's cursors (Mono has none): elsewhere the message goes to the
            // base handler.
            if (m.Msg == WM_SETCURSOR && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Display a hand cursor when mouse is over the control
                TextOnlyButton.SetCursor(TextOnlyButton.LoadCursor(IntPtr.Zero, TextOnlyButton.IDC_HAND));
                // A zero result lets Windows continue its own cursor processing, so the hand set
                // above can be replaced by the parent or default handling.
                m.Result = IntPtr.Zero;
            }
            else
            {
                // Every other message must reach the base handler, or painting, mouse and focus
                // messages would stop working.
                base.WndProc(ref m);
            }
        }

        bool hover, down;
        readonly TextFormatFlags textFormatFlags;

        /// <summary>        
        /// Initializes a new instance of the <see cref="TextOnlyButton"/> class.        
        /// </summary>        
        public TextOnlyButton()
        {
            // Not selectable, so clicking never takes focus and the control is skipped when
            // tabbing.
            SetStyle(ControlStyles.Selectable, false);
            textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;

            this.ForeColor = Color.Gray;
            this.DisabledForeColor = Color.LightGray;
            this.HoverForeColor = Color.FromArgb(0, 192, 192);
            this.ActiveForeColor = Color.Black;
            // Double buffering avoids flicker, since every hover, press and release calls
            // Invalidate and repaints.
            this.DoubleBuffered = true;
        }

        [Category("Appearance")]
        [DisplayName("Hover ForeColor")]
        public Color HoverForeColor { get; set; }
        [Category("Appearance")]
        [DisplayName("Active ForeColor")]
        public Color ActiveForeColor { get; set; }
        [Category("Appearance")]
        [DisplayName("Disabled ForeColor")]
        public Color DisabledForeColor { get; set; }
        public bool DrawLines { get; set; }

        public bool SelectedTab { get; set; }


        /// <summary>        
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseEnter"/> event.
        /// </summary>        
        /// <param name="e">            
        /// An <see cref="T:System.EventArgs"/> that contains the event data.        
        /// </param>        
        protected override void OnMouseEnter(EventArgs  e)
        {
            // Hover is only set while enabled, so a disabled button never shows the hover colour;
            // leaving always clears it.
            if (Enabled) hover = true;
            Invalidate();
        }

        /// <summary>        
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseLeave"/> event.
        /// </summary>        
        /// <param name="e">            
        /// An <see cref="T:System.EventArgs"/> that contains the event data.        
        /// </param>        
        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            Invalidate();
        }

        /// <summary>        
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event, if the button is enabled.
        /// </summary>        
        /// <param name="e">            
        /// An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.        
        /// </param>        
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled)
            {
                down = true;
                Invalidate();
            }
        }

        /// <summary>        
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
        /// </summary>        
        /// <param name="e">            
        /// An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.        
        /// </param>        
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // If the button is disabled while pressed, down stays true until the next enabled
            // mouse-up.
            if (Enabled)
            {
                down = false;
                Invalidate();
            }
        }

        /// <summary>        
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>        
        /// <param name="e">            
        /// A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.        
        /// </param>        
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DrawLines)
            {
                // The white fill is only painted when lines are drawn; otherwise the background
                // comes from normal control painting.
                e.Graphics.Clear(Color.White);
            }
            DrawText(e);

            if (DrawLines)
            {
                Pen p = new Pen(Color.LightGray, 1);
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (SelectedTab)
                {
                    // Bottom is measured in parent coordinates, so these verticals reach at least
                    // to the bottom edge and are clipped there.
                    e.Graphics.DrawLine(p, 0, this.Bottom, 0, 0);
                    e.Graphics.DrawLine(p, 0, 0, this.Width - 2, 0);
                    e.Graphics.DrawLine(p, this.Width - 1, 0, this.Width - 1, this.Bottom);
                }
                else if (!SelectedTab)
                {
                    // Starting at -1 and ending at Width + 1 makes the underline cover the full
                    // width despite antialiasing at the ends.
                    e.Graphics.DrawLine(p, -1, this.Height - 1, this.Width + 1, this.Height - 1);
                }
                p.Dispose();
            }
        }

        private void DrawText(PaintEventArgs e)
        {

            Color textColor = ForeColor;

            // Precedence is disabled, then pressed-while-hovered, then hovered; pressing and
            // dragging off the button shows the normal colour.
            if (!Enabled) textColor = DisabledForeColor;
            else if (down && hover) textColor = ActiveForeColor;
            else if (hover) textColor = HoverForeColor;

            // BackColor is passed as the text background so the text area matches the control
            // fill.
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, this.Width, this.Height), textColor, BackColor, textFormatFlags);
        }
    }

    
}
