using System.Windows.Forms;

namespace ElbeRix.Framework.WinForms
{
    internal static class FormExtensions
    {
        /// <summary>
        /// Shows the form, restored if minimized, in front and active.
        /// </summary>
        public static void FocusForm(this Form form)
        {
            form.Show();
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.BringToFront();
            form.Activate();
        }
    }
}
