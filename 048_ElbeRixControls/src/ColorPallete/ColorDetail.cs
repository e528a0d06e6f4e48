/*
 * Shows one editable color as a swatch beside a hex text box and keeps the two in step. LoadColor
 * parses an HTML color string and rebuilds the swatch, and UpdateHexCode writes a color back into
 * the box without its "#" and then runs the text handler. Typed edits, or colors picked from the
 * ColorPicker that opens when the swatch is clicked, are loaded and reported through
 * ColorHexCodesChanged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Controls.ColorPallete
{
    public partial class ColorDetail : UserControl
    {
        private readonly int ColorWidth;

        public event Action<string> ColorHexCodesChanged;

        public int Index { get; private set; }

        public Color Color { get; private set; }
        public static Color DefaultColor => ColorPalettes.Flow6.ToList().First();

        public ColorDetail(int index)
        {
            InitializeComponent();
            // Measured after InitializeComponent so it uses the designed width: 223 / 2.5 = 89.2,
            // truncated to 89 pixels.
            ColorWidth = (int) (Width/2.5f);
            Color = DefaultBackColor;
            LoadColor(ColorTranslator.ToHtml(Color), false);

            hexCodeTextBox.TextBox.TextChanged += (s, e) => HexCodeTextBox_TextChanged();

            Index = index;

            UpdateHexCode(Color);
        }

        public void Bind(string colorHexCode, bool defaultTheme)
        {
            LoadColor(colorHexCode, defaultTheme);
            UpdateHexCode(Color);

            hexCodeTextBox.TextBox.Enabled = !defaultTheme;
        }

        public void LoadColor(string color, bool defaultTheme = false)
        {
            Color = ColorTranslator.FromHtml(color);
            
            // Removes any earlier swatch first, so repeated calls leave one ColorPanel; if
            // FromHtml throws above, the old swatch stays.
            Controls.OfType<ColorPanel>().ToList().ForEach(y => Controls.Remove(y));

            var colorPanel = new ColorPanel
            {
                Width = ColorWidth,
                Height = Height - 10,
                Location = new Point(5, 5),
                BackColor = Color,
                Index = 0,
                IsSelected = false,
                ParentBackColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle
            };
            Controls.Add(colorPanel);

            // In the default theme the swatch gets no click handler, so the picker cannot be
            // opened.
            if(!defaultTheme)
            {
                colorPanel.Click += (s, e) => ColorPanel_Click(s, e);
            }
        }

        private void ColorPanel_Click(object sender, EventArgs e)
        {
            var colorPicker = new ColorPicker(Color);
            // Passing true lets the handler run although the text box lacks focus, so picked
            // colors are loaded and reported.
            colorPicker.ColorChanged += color => UpdateHexCode(color, true);
            colorPicker.ShowDialog();
        }

        private bool ColorUpdated { get; set; }
        private void HexCodeTextBox_TextChanged(bool colorPicker = false)
        {
            // Text set by code while the box is unfocused is ignored unless a picker supplied it.
            if (!hexCodeTextBox.TextBox.Focused && !colorPicker) return;
            
            if (ColorUpdated) return;
            
            try
            {
                ColorUpdated = true;
                var color = "#" + hexCodeTextBox.TextBox.Text;

                hexCodeTextBox.TextBox.BackColor = ColorTranslator.FromHtml("#ffffff");
                LoadColor(color);
                ColorHexCodesChanged?.Invoke(color);
            }
            catch (Exception)
            {
                // An unparseable entry only tints the box; Color and the swatch keep their last
                // valid value.
                hexCodeTextBox.TextBox.BackColor = ColorTranslator.FromHtml("#fff8f7");
            }
            finally
            {
                // A six-character entry is rewritten from the parsed Color; ColorUpdated is still
                // true here, so the nested UpdateHexCode call returns at once instead of
                // recursing.
                if(hexCodeTextBox.TextBox.Text.Length == 6)
                {
                    UpdateHexCode(Color);
                }
                ColorUpdated = false;
            }

        }

        private void UpdateHexCode(Color hexCodeColor, bool colorPicker = false)
        {
            hexCodeTextBox.TextBox.Text = ColorTranslator.ToHtml(hexCodeColor).Replace("#", string.Empty);

            HexCodeTextBox_TextChanged(colorPicker);
        }
    }
}
