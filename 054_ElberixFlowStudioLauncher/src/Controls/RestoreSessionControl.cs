using System.Windows.Forms;

namespace Elberix.Flow.Studio.Launcher.Controls
{
    /// <summary>
    /// The login form's panel for restoring a studio session; the form keeps it hidden.
    /// </summary>
    public class RestoreSessionControl : UserControl
    {
        private readonly LauncherContext context;

        public RestoreSessionControl(LauncherContext context)
        {
            this.context = context;
        }
    }
}
