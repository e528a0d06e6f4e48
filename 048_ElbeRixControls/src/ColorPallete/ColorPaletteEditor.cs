/*
 * Combines a ColorPalette with hex and RGB text boxes that show and edit the selected palette
 * color. Bind parses the hex strings into the palette and selects the first color, whose
 * OnColorChanged fills both boxes. Typing in either focused box parses the text, recolors the
 * selected box, copies the color into the other box and raises both events with the whole palette
 * as HTML strings. ColorUpdated keeps the handlers from reacting to text they set themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.ColorPallete
{
    public partial class ColorPaletteEditor : UserControl
    {
        public event Action<List<string>> ColorHexCodesChanged;
        public event Action<List<string>> ColorHexCodesBannerChanged;
        public ColorPaletteEditor()
        {
            InitializeComponent();

            colorPalette.OnColorChanged += (s, e) => ColorPalette_OnColorChanged();
            hexCodeTextBox.TextBox.TextChanged += (s, e) => HexCodeTextBox_TextChanged();
            rgbTextBox.TextBox.TextChanged += (s, e) => RgbTextBox_TextChanged();
        }

        public void Bind(List<string> colorHexCodes, bool readOnly, bool oneColour = false)
        {
            hexCodeTextBox.TextBox.Enabled = !readOnly;
            rgbTextBox.TextBox.Enabled = !readOnly;

            Colors = colorHexCodes.Select(ColorTranslator.FromHtml).ToList();

            colorPalette.LoadControl(Colors, oneColour);
            // An empty list throws in First; the selection raises OnColorChanged, which fills both
            // text boxes.
            colorPalette.SetSelectedBoxColor(Colors.First());
        }

        private List<Color> Colors { get; set; }

        private bool ColorUpdated { get; set; }
        private void RgbTextBox_TextChanged()
        {
            // Text written by UpdateRgb arrives while this box lacks focus, so it is ignored.
            if (!rgbTextBox.TextBox.Focused) return;
           
            if (ColorUpdated) return;

            try
            {
                ColorUpdated = true;

                // Expects "r,g,b": "255,128,0" gives hex FF8000. Fewer than three parts,
                // non-numbers or values outside 0 to 255 throw and are caught below; extra parts
                // are ignored.
                var splitRgbString = rgbTextBox.TextBox.Text.Split(',');
                var color = Color.FromArgb(int.Parse(splitRgbString[0]), int.Parse(splitRgbString[1]), int.Parse(splitRgbString[2]));

                colorPalette.ChangeSelectedBoxColor(color);
                UpdateHexCode(color);

                rgbTextBox.TextBox.BackColor = ColorTranslator.FromHtml("#ffffff");  
                
                // Both events get their own list built from the same palette colors, each with its
                // "#".
                ColorHexCodesChanged?.Invoke(colorPalette.Colors.Select(ColorTranslator.ToHtml).ToList());
                ColorHexCodesBannerChanged?.Invoke(colorPalette.Colors.Select(ColorTranslator.ToHtml).ToList());
            }
            catch (Exception)
            {
                rgbTextBox.TextBox.BackColor = ColorTranslator.FromHtml("#fff8f7");
            }
            finally
            {
                ColorUpdated = false;
            }
        }

        private void HexCodeTextBox_TextChanged()
        {
            if (!hexCodeTextBox.TextBox.Focused) return;
            
            if (ColorUpdated) return;
            
            try
            {
                ColorUpdated = true;

                // The box holds the code without "#", so it is added back before parsing; bad
                // input throws and is caught below.
                var color = ColorTranslator.FromHtml("#" + hexCodeTextBox.TextBox.Text);

                colorPalette.ChangeSelectedBoxColor(color);
                UpdateRgb(color);

                hexCodeTextBox.TextBox.BackColor = ColorTranslator.FromHtml("#ffffff");

                ColorHexCodesChanged?.Invoke(colorPalette.Colors.Select(ColorTranslator.ToHtml).ToList());
                ColorHexCodesBannerChanged?.Invoke(colorPalette.Colors.Select(ColorTranslator.ToHtml).ToList());
            }
            catch (Exception)
            {
                hexCodeTextBox.TextBox.BackColor = ColorTranslator.FromHtml("#fff8f7");
            }
            finally
            {
                ColorUpdated = false;
            }
        }

        private void ColorPalette_OnColorChanged()
        {
            // Skips refreshes while a typed edit is being applied.
            if (ColorUpdated) return;
            // With no selection SelectedBoxColor is Color.Empty, whose channels are all zero, so
            // the RGB box shows 0,0,0.
            UpdateHexCode(colorPalette.SelectedBoxColor);
            UpdateRgb(colorPalette.SelectedBoxColor);
        }

        private void UpdateHexCode(Color hexCodeColor)
        {
            hexCodeTextBox.TextBox.Text = ColorTranslator.ToHtml(hexCodeColor).Replace("#", string.Empty);
        }

        private void UpdateRgb(Color rgbColor)
        {
           rgbTextBox.TextBox.Text = $@"{rgbColor.R},{rgbColor.G},{rgbColor.B}";
        }
    }
}
