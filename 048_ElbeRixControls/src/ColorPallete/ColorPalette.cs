/*
 * Lays out a list of colors as a grid of clickable ColorPanel boxes and tracks which one is
 * selected. LoadControl rebuilds every child panel from the list it is given. Clicking a box, or
 * calling SetSelectedBoxColor, goes through SelectPanel, which marks that box and raises
 * OnColorChanged. ChangeSelectedBoxColor writes a new color into both the list and the selected
 * box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static System.Math;
using System.Linq;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Controls.ColorPallete
{
    public partial class ColorPalette : UserControl
    {
        /// <summary>
        /// Position of the selected box, -1 when none is; LoadControl uses it to reselect the same
        /// position after a rebuild.
        /// </summary>
        private int SelectedPanelIndex { get; set; }
        private IEnumerable<ColorPanel> ColorPanels => Controls.Cast<Control>().OfType<ColorPanel>();
        /// <summary>
        /// Evaluated anew on each access by scanning the child controls.
        /// </summary>
        private ColorPanel SelectedPanelOrNull => ColorPanels.FirstOrDefault(p => p.IsSelected);
        
        public List<Color> Colors { get; private set; }

        [System.ComponentModel.Category("Behavior")]
        public event EventHandler OnColorChanged;


        public static List<Color> DefaultColors => ColorPalettes.Flow6.ToList();
        
        private const int COLOR_WIDTH = 20;
        private const int COLOR_HEIGHT = 20;

        public int MaxBoxesPerLine { get; set; }

        public Color SelectedBoxColor => SelectedPanelOrNull?.BackColor ?? Color.Empty;

        public ColorPalette()
        {
            InitializeComponent();

            Colors = DefaultColors;
            MaxBoxesPerLine = 12;
            SelectedPanelIndex = -1;
            LoadControl(DefaultColors);
        }

        public void LoadControl(List<Color> palleteColors, bool oneColour = false)
        {
            // Keeps the caller's list reference, so ChangeSelectedBoxColor later writes into that
            // same list.
            this.Colors = palleteColors;
            Controls.Clear();

            // Single-color mode: one full-width box from the first color with no click handler, so
            // it cannot be selected by clicking; an empty list throws in First.
            if(oneColour)
            {
                var colorPanel = new ColorPanel{
                    Width = 240,
                    Height = COLOR_HEIGHT,
                    Location = new Point(0, 0),
                    BackColor = palleteColors.First(),
                    Index = 0,
                    IsSelected = false,
                    ParentBackColor = this.BackColor
                };
                Controls.Add(colorPanel);
                return;
            }
            for (var i = 0; i < Colors.Count; i++)
            {
                //calculate position of box
                var row = (int) Floor(i/((double) MaxBoxesPerLine));
                var col = i % MaxBoxesPerLine;

                var x = COLOR_WIDTH * col;
                var y = COLOR_HEIGHT * row;

                var pnl = new ColorPanel
                {
                    Width = COLOR_WIDTH,
                    Height = COLOR_HEIGHT,
                    Location = new Point(x, y),
                    BackColor = Colors[i],
                    Index = i,
                    IsSelected = SelectedPanelIndex == i,
                    ParentBackColor = this.BackColor
                };
                
                //add box click event
                pnl.Click += (s, args) => SelectPanel(pnl);
                
                Controls.Add(pnl);
            }
        }

        public void ChangeSelectedBoxColor(Color newColor)
        {
            if (SelectedPanelOrNull == null) return;
            // Guards the list write below against an index the current list does not hold.
            if (SelectedPanelOrNull.Index >= Colors.Count) return;
            
            Colors[SelectedPanelOrNull.Index] = newColor;
            SelectedPanelOrNull.BackColor = newColor;
        }

        public void SetSelectedBoxColor(Color selectedColor)
        {
            // IndexOf returns the first match, so with duplicate colors the earliest box is
            // chosen; no match gives -1, which no panel has, so nothing changes.
            var colorIndex = Colors.IndexOf(selectedColor);

            var colorPanel = ColorPanels.FirstOrDefault(p => p.Index == colorIndex);
            if (colorPanel == null) return;

            SelectPanel(colorPanel);
        }

        private void SelectPanel(ColorPanel colorPanel)
        {
            foreach(var cp in ColorPanels)
            {
                var selected = cp == colorPanel;
                cp.IsSelected = selected;
                if (selected)
                    SelectedPanelIndex = colorPanel.Index;
            }
            // Only the chosen panel is invalidated here; OnColorChanged fires even when the same
            // box is clicked again.
            colorPanel.Invalidate();
            
            OnColorChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
