using ElbeRix.Controls.TextBoxControls;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// The borderless text box under the name the property grid and colour editors use.
    /// </summary>
    public class TextBoxContainer : NoBorderTextBox
    {
        public bool ReadOnly
        {
            get => TextBox.ReadOnly;
            set => TextBox.ReadOnly = value;
        }
    }
}
