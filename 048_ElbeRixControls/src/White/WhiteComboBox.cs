using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.White
{
    /// <summary>
    /// A flat combo box on a white background. Color1 to Color4 keep the colours the designer
    /// files give it; the owner-drawn users paint their items themselves.
    /// </summary>
    public class WhiteComboBox : ComboBox
    {
        public WhiteComboBox()
        {
            FlatStyle = FlatStyle.Flat;
            BackColor = Color.White;
        }

        public Color Color1 { get; set; } = Color.White;
        public Color Color2 { get; set; } = Color.Gainsboro;
        public Color Color3 { get; set; } = Color.White;
        public Color Color4 { get; set; } = Color.PaleGoldenrod;

        public bool IsDroppedDown
        {
            get => DroppedDown;
            set => DroppedDown = value;
        }

        /// <summary>Shows the list, or hides it when it is shown.</summary>
        public void ToggleDropDown()
        {
            DroppedDown = !DroppedDown;
        }

        public bool Soreted
        {
            get => Sorted;
            set => Sorted = value;
        }
    }
}
