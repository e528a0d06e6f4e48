using System.Windows.Forms;

namespace ElbeRix.Controls.TextBoxControls
{
    /// <summary>
    /// The flat check box of the styled forms.
    /// </summary>
    public class StyledCheckBox : CheckBox
    {
        public StyledCheckBox()
        {
            FlatStyle = FlatStyle.Flat;
        }
    }
}
