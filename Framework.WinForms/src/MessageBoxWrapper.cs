using System.Windows.Forms;

namespace ElbeRix.Framework.WinForms.Wrappers
{
    /// <summary> Shows message boxes through an instance, so code that reports through it can be given another. </summary>
    public class MessageBoxWrapper
    {
        public virtual DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
