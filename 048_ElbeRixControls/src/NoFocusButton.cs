using System.Windows.Forms;

namespace ElbeRix.Controls
{
    /// <summary>
    /// A button that never takes the focus, so clicking it leaves the focus where it was.
    /// </summary>
    public class NoFocusButton : Button
    {
        public NoFocusButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
