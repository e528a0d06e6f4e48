/*
 * Hosts a borderless inner TextBox inside a user control, so the control itself acts as the frame,
 * and mirrors the control's background colour into that box. While Multiline is off, the height is
 * fixed at the single-line default. Both the Multiline setter and SetBoundsCore enforce this, so
 * any resize in single-line mode has its height replaced. InitializeComponent sets the starting
 * size before Init adds the anchored text box, which then grows with the control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.TextBoxControls
{
    public class NoBorderTextBox : UserControl
    {
        private const int DEFAULT_HEIGHT = 20;

        private IContainer components;

        public bool Multiline
        {
            get => TextBox.Multiline;

            set
            {
                TextBox.Multiline = value;

                // Reassigning Size goes through SetBoundsCore, so turning Multiline off snaps the
                // height back to 20 while keeping the width.
                Size = new Size(Width, Multiline ? Height : DEFAULT_HEIGHT);
            }
        }

        public TextBox TextBox { get; } = new TextBox();

        public NoBorderTextBox()
        {
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            TextBox.Size = new Size(100, 13);
            TextBox.Location = new Point(3, 3);
            TextBox.BorderStyle = BorderStyle.None;
            // Anchoring on all four sides keeps the 3-pixel offset and stretches the inner box
            // whenever the control is resized.
            TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Controls.Add(TextBox);

            BackColorChanged += NoBorderTextBox_BackColorChanged;

            // The handler is attached first, so this assignment also turns the inner box white.
            BackColor = Color.White;
        }

        private void NoBorderTextBox_BackColorChanged(object sender, System.EventArgs e)
        {
            TextBox.BackColor = BackColor;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Example: in single-line mode a request for a height of 50 becomes 20, while position
            // and width pass through unchanged.
            base.SetBoundsCore(x, y, width, Multiline ? height : DEFAULT_HEIGHT, specified);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // Every side has width 0 and style None, so no visible border is drawn.
            ControlPaint.DrawBorder(pe.Graphics, pe.ClipRectangle,
                Color.Transparent, 0, ButtonBorderStyle.None, //left
                Color.Transparent, 0, ButtonBorderStyle.None, //top
                Color.Transparent, 0, ButtonBorderStyle.None, //right
                Color.Transparent, 0, ButtonBorderStyle.None); //bottom
            base.OnPaint(pe);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "NoBorderTextBox";
            Size = new Size(100, DEFAULT_HEIGHT);
            ResumeLayout(false);
        }
    }
}
