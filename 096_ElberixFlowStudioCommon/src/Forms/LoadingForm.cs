using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elberix.Flow.Studio.Common.Forms
{
    /// <summary>
    /// A small dialog with a running bar, open until its task ends (the task sets DialogResult).
    /// </summary>
    public class LoadingForm : Form
    {
        private Task task;

        public LoadingForm(string text)
        {
            Text = text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(300, 40);
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Fill });
            Shown += (sender, args) => task?.ContinueWith(t => BeginInvoke(new MethodInvoker(Close)));
        }

        public void SetLoadingTask(Task task)
        {
            this.task = task;
        }
    }
}
