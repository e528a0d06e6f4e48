using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.White
{
    /// <summary>
    /// A flat combo box on a white background.
    /// </summary>
    public class WhiteComboBox : ComboBox
    {
        public WhiteComboBox()
        {
            FlatStyle = FlatStyle.Flat;
            BackColor = Color.White;
        }
    }
}
