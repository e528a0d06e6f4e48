using System.Drawing;
using System.Windows.Forms;

namespace Elberix.Flow.Studio.Common.Forms
{
    /// <summary>
    /// Greys the owner out while a pop-up is shown over it; closes with the pop-up.
    /// </summary>
    public class CoverForm : Form
    {
        public static void Show(Form owner, Form popUp)
        {
            var cover = new CoverForm
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                ShowInTaskbar = false,
                BackColor = Color.Black,
                Opacity = 0.4,
                Bounds = owner.Bounds
            };
            popUp.FormClosed += (sender, args) => cover.Close();
            cover.Show(owner);
            popUp.Show(cover);
        }
    }
}
