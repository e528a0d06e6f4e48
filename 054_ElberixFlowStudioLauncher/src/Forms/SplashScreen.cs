/*
 * A borderless white window of 400 by 120, centred on screen and kept out of the taskbar, showing
 * the flow_logo image in a 110-pixel strip at the left and the starting text in 14-point Segoe UI
 * beside it.
 */
using System.Drawing;
using System.Windows.Forms;
using Elberix.Flow.Studio.Launcher.Properties;

namespace Elberix.Flow.Studio.Launcher.Forms
{
    /// <summary>
    /// Shown while a studio starts.
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ClientSize = new Size(400, 120);
            Controls.Add(new Label { Image = Resources.flow_logo, Dock = DockStyle.Left, Width = 110 });
            Controls.Add(new Label { Text = "Starting Flow Studio...", Font = new Font("Segoe UI", 14F), TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Fill });
        }
    }
}
