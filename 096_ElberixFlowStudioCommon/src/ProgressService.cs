using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elberix.Flow.Studio.Common
{
    /// <summary>
    /// Shows a running bar of the given height at the bottom of a panel while a task runs.
    /// </summary>
    public class ProgressService
    {
        private readonly ProgressBar bar;
        private int running;

        public ProgressService(Control panel, int height)
        {
            bar = new ProgressBar { Style = ProgressBarStyle.Marquee, Height = height, Dock = DockStyle.Bottom, Visible = false };
            panel.Controls.Add(bar);
        }

        public async Task<T> ExecuteWithProgress<T>(Task<T> task)
        {
            await ExecuteWithProgress((Task)task);
            return task.Result;
        }

        public async Task ExecuteWithProgress(Task task)
        {
            running++;
            bar.Visible = true;
            try
            {
                await task;
            }
            finally
            {
                bar.Visible = --running > 0;
            }
        }
    }
}
