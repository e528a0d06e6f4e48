/*
 * Form for choosing a colour. Dragging on the rainbow strip picks a base hue, dragging on a
 * black-to-hue-to-white gradient picks the final colour, and typing RGB or hex values sets it
 * directly. Both pickers sample pixels from off-screen bitmaps that match what is drawn, then
 * write the result into the text boxes. Text box edits route back into SetColor, which the setting
 * flag and the mouse-down flags keep from re-entering. OK parses the fields, reports the colour
 * through ColorChanged and closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace ElbeRix.Controls.ColorPallete
{
    public partial class ColorPicker : Form
    {
        private bool IsMouseDownRainbow = false;
        private bool IsMouseDownGradient = false;
        /// <summary>
        /// Re-entrancy guard. SetColor writes the four text boxes, whose TextChanged handlers call
        /// SetColor again; while this is true those nested calls return at once.
        /// </summary>
        private bool setting = false;
        private Color SelectedColor = Color.Blue;
        /// <summary>
        /// Base hue shown at the middle of the gradient. It comes from the rainbow strip, or in
        /// SetColor it is the chosen colour itself.
        /// </summary>
        private Color rainbowColor;
        /// <summary>
        /// Invoked only by the OK button, with the final colour.
        /// </summary>
        public Action<Color> ColorChanged;

        private Point RainbowPos = new Point(0, 0);
        private Point GradientPos = new Point(0, 0);
        /// <summary>
        /// The strip image rescaled to the PictureBox size, so mouse coordinates index its pixels
        /// directly.
        /// </summary>
        private Bitmap bmpRainbowPicker;
        /// <summary>
        /// Redrawn on every gradient paint with the same brush as the screen, then sampled with
        /// GetPixel.
        /// </summary>
        private Bitmap bmpGradient;

        public ColorPicker(Color color)
        {
            InitializeComponent();

            bmpRainbowPicker = new Bitmap(rainbowImage.Image, new Size(rainbowImage.Bounds.Width, rainbowImage.Bounds.Height));
            bmpGradient = new Bitmap(gradientPicture.Bounds.Width, gradientPicture.Bounds.Height);

            SetColor(color);

            hexcodeTextBox.TextChanged += (s, e) => { UpdateColorHexCode(); };
            textBoxRed.TextChanged += (s, e) => { UpdateColorRGB(); };
            textBoxGreen.TextChanged += (s, e) => { UpdateColorRGB(); };
            textBoxBlue.TextChanged += (s, e) => { UpdateColorRGB(); };
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The next line overwrites this RGB result, so these parses act only as a check.
                // Any parse failure shows the message and leaves the form open.
                SelectedColor = Color.FromArgb(Int32.Parse(textBoxRed.Text), Int32.Parse(textBoxGreen.Text), Int32.Parse(textBoxBlue.Text));
                SelectedColor = ColorTranslator.FromHtml("#" + hexcodeTextBox.Text);
                colorPanel.BackColor = SelectedColor;
                ColorChanged?.Invoke(SelectedColor);
                this.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Bad Input!");
            }
        }

        private void SetColor(Color color)
        {
            // Ignored during a drag, so text box updates from sampling don't reset the marker, and
            // ignored while a call is already running.
            if (IsMouseDownRainbow || IsMouseDownGradient || setting)
            {
                return;
            }
            setting = true;
            SelectedColor = color;
            colorPanel.BackColor = color;
            rainbowColor = color;

            // The gradient runs corner to corner with the base colour at 0.5, so the centre shows
            // it. For a 460x281 bitmap the marker goes to (230, 140).
            GradientPos = new Point(bmpGradient.Width / 2, bmpGradient.Height / 2);

            textBoxRed.Text = SelectedColor.R.ToString();
            textBoxGreen.Text = SelectedColor.G.ToString();
            textBoxBlue.Text = SelectedColor.B.ToString();
            // ToArgb as eight hex digits leads with alpha, and Substring(2) keeps the RGB part.
            // For Blue, "ff0000ff" becomes "0000ff".
            hexcodeTextBox.Text = SelectedColor.ToArgb().ToString("x8").Substring(2);

            gradientPicture.Refresh();
            rainbowImage.Refresh();
            setting = false;
        }

        /// <summary>
        /// Half-open ranges: for a width of 460, X from 0 to 459 is inside and 460 is outside.
        /// </summary>
        private static bool InBounds(Point position, Bitmap bitmap)
        {
            return position.Y >= 0 &&
                    position.Y < bitmap.Height &&
                    position.X >= 0 &&
                    position.X < bitmap.Width;
        }

        /// <summary>
        /// Writes the rainbow position only while a rainbow drag is active, otherwise the gradient
        /// position. Handlers must therefore set or clear the flags in the right order around this
        /// call.
        /// </summary>
        private void SetPoint(MouseEventArgs mouseEvent)
        {
            Point position = new Point(mouseEvent.X, mouseEvent.Y);
            if (IsMouseDownRainbow)
            {
                RainbowPos = position;
            }
            else
            {
                GradientPos = position;
            }
        }

        private void UpdateGradientColor()
        {
            try
            {
                if (InBounds(GradientPos, bmpGradient))
                {
                    // Color.Name of a sampled pixel is its ARGB hex, and dropping two characters
                    // removes alpha. Setting this text fires UpdateColorHexCode, whose SetColor
                    // call is ignored during the drag.
                    hexcodeTextBox.Text = bmpGradient.GetPixel(GradientPos.X, GradientPos.Y).Name.Substring(2).ToString();
                    SelectedColor = ColorTranslator.FromHtml("#" + hexcodeTextBox.Text);

                    textBoxRed.Text = SelectedColor.R.ToString();
                    textBoxGreen.Text = SelectedColor.G.ToString();
                    textBoxBlue.Text = SelectedColor.B.ToString();
                    hexcodeTextBox.Text = SelectedColor.Name.Substring(2);
                }
                // When the point is out of bounds, the previous selection is kept, but the panel
                // and marker still refresh. Exceptions are discarded.
                colorPanel.BackColor = SelectedColor;
                gradientPicture.Refresh();
            }
            catch (Exception)
            {
            }
        }

        private void UpdateRainbowColor()
        {
            try
            {
                if (InBounds(RainbowPos, bmpRainbowPicker))
                {
                    string hexcode = bmpRainbowPicker.GetPixel(RainbowPos.X, RainbowPos.Y).Name.Substring(2).ToString();
                    rainbowColor = ColorTranslator.FromHtml("#" + hexcode);
                    // Repaints the triangle marker at its new position. The gradient is repainted
                    // by UpdateGradientColor, which callers run next.
                    rainbowImage.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }
        private void UpdateColorRGB()
        {
            int red = capTextBox(textBoxRed);
            int green = capTextBox(textBoxGreen);
            int blue = capTextBox(textBoxBlue);

            SetColor(Color.FromArgb(red, green, blue));
        }
        /// <summary>
        /// Clamps to 0..255. Non-numeric text counts as 0 but stays as typed. Out-of-range text is
        /// rewritten, so "300" becomes "255", which fires TextChanged again.
        /// </summary>
        private int capTextBox(TextBox textBox)
        {
            int value;
            if (!Int32.TryParse(textBox.Text, out value))
            {
                value = 0;
            }
            if (value > 255)
            {
                textBox.Text = "255";
                value = 255;
            }
            else if (value < 0)
            {
                textBox.Text = "0";
                value = 0;
            }
            return value;
        }
        private void UpdateColorHexCode()
        {
            string HexColorTextBox = hexcodeTextBox.Text;
            Regex Hex = new Regex("^(?:[0-9a-fA-F]{3}){1,2}$");
            Match HexCorrect = Hex.Match(HexColorTextBox);
            // The pattern allows 3 or 6 digits, but only 6 are applied. Shorter input waits, and
            // anything over 6 characters clears the box.
            if (HexColorTextBox.Length == 6 && HexCorrect.Success)
            {
                SetColor(ColorTranslator.FromHtml("#" + hexcodeTextBox.Text));
            }
            else if (HexColorTextBox.Length > 6)
            {
                hexcodeTextBox.Text = "";
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void rainbowImage_Paint(object sender, PaintEventArgs e)
        {
            // Downward triangle 10 px wide on the strip's top edge, with its tip 5 px down at
            // RainbowPos.X.
            Point[] points = { new Point(RainbowPos.X - 5, 0), new Point(RainbowPos.X, 5), new Point(RainbowPos.X + 5, 0) };
            e.Graphics.FillPolygon(Brushes.Black, points);
        }

        private void rainbowImage_MouseDown(object sender, MouseEventArgs e)
        {
            IsMouseDownRainbow = true;
            SetPoint(e);
            // Unlike the drag handlers, this shows the raw strip colour in upper case.
            // UpdateGradientColor then overwrites it when the gradient point is in bounds.
            hexcodeTextBox.Text = bmpRainbowPicker.GetPixel(e.X, e.Y).Name.Substring(2).ToUpper();
            UpdateRainbowColor();
            UpdateGradientColor();
        }

        private void rainbowImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseDownRainbow)
            {
                SetPoint(e);
                UpdateRainbowColor();
                UpdateGradientColor();
            }
        }

        private void rainbowImage_MouseUp(object sender, MouseEventArgs e)
        {
            // SetPoint runs before the flag is cleared, so the final position goes to the rainbow
            // marker.
            SetPoint(e);
            UpdateRainbowColor();
            UpdateGradientColor();

            IsMouseDownRainbow = false;
            gradientPicture.Refresh();
        }

        private void gradientPicture_MouseDown(object sender, MouseEventArgs e)
        {
            IsMouseDownGradient = true;
            SetPoint(e);
            UpdateGradientColor();
        }

        private void gradientPicture_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseDownGradient)
            {
                SetPoint(e);
                UpdateGradientColor();
            }
        }

        private void gradientPicture_MouseUp(object sender, MouseEventArgs e)
        {
            SetPoint(e);
            UpdateGradientColor();
            IsMouseDownGradient = false;
        }

        private void gradientPicture_Paint(object sender, PaintEventArgs e)
        {
            // Rendering into bmpGradient with the same brush keeps the sampled pixels identical to
            // what is shown.
            using (var brush = GradientBrush(new Point(0, 0), new Point(gradientPicture.Bounds.Width, gradientPicture.Bounds.Height)))
            {
                using (var bmpGraphics = Graphics.FromImage(bmpGradient))
                {
                    bmpGraphics.FillRectangle(brush, new RectangleF(0, 0, bmpGradient.Width, bmpGradient.Height));
                }
                e.Graphics.FillRectangle(brush, gradientPicture.ClientRectangle);
            }

            using (var pen = new Pen(Brushes.White))
            {
                pen.Width = 2;
                // A 24x24 white ring centred on the selected point.
                Rectangle mouseRectangle = new Rectangle(GradientPos.X - 12, GradientPos.Y - 12, 24, 24);
                e.Graphics.DrawEllipse(pen, mouseRectangle);
            }
        }

        private LinearGradientBrush GradientBrush(Point point1, Point point2)
        {
            // InterpolationColors replaces the constructor's two colours with three stops: black
            // at 0, the base colour at the midpoint and white at 1.
            LinearGradientBrush colorGrad = new LinearGradientBrush(point1, point2, rainbowColor, Color.White);
            ColorBlend cb = new ColorBlend();
            cb.Colors = new Color[3]
            {
                Color.Black,
                rainbowColor,
                Color.White
            };
            cb.Positions = new float[3]
            {
                0F,
                .5F,
                1F
            };
            colorGrad.InterpolationColors = cb;
            return colorGrad;
        }

        private void ColorPickerForm_SizeChanged(object sender, EventArgs e)
        {
            // Rebuilt at the new bounds so GetPixel coordinates keep matching the stretched strip;
            // the old bitmap is disposed first.
            bmpRainbowPicker.Dispose();
            bmpRainbowPicker = new Bitmap(rainbowImage.Image, new Size(rainbowImage.Bounds.Width, rainbowImage.Bounds.Height));
            gradientPicture.Image = new Bitmap(gradientPicture.ClientSize.Width, gradientPicture.Height);
        }
    }
}
