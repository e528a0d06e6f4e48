using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    using System.Windows.Forms;

    /// <summary>
    /// Displays a simple "Please wait" message. Useful during LongRun requests.
    /// </summary>
    public partial class WaitForm : Form
    {
        public WaitForm()
        {
            // Builds the "Please wait..." label and a fixed window with no control box, so the
            // user cannot close it while a request runs.
            InitializeComponent();
        }


    }
}
