/*
 * Shows a fixed dialog that the user cannot close, with one centered status label, while a
 * caller's task runs, and closes itself once that task ends, whether it succeeded or threw.
 * SetLoadingTask must be called before the form is shown, because the Shown handler awaits
 * whatever task the field holds then.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Installer.Forms
{
    /// <summary> A small modal window that shows a status while a task runs; the task closes it by setting DialogResult. </summary>
    public class LoadingForm : Form
    {
        private readonly Label status = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private Task task;

        public LoadingForm(string text)
        {
            Text = text;
            status.Text = text;
            Size = new System.Drawing.Size(300, 100);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Controls.Add(status);
            Shown += async (a, b) =>
            {
                try { await task; } catch { }
                if (!IsDisposed && Visible) Close();
            };
        }

        public void SetLoadingTask(Task loadingTask) => task = loadingTask;

        public void UpdateStatus(string text)
        {
            // Once a window handle exists, the label is set through BeginInvoke, so calls from
            // worker threads reach the UI thread; before that it is set directly.
            if (IsHandleCreated) BeginInvoke(new Action(() => status.Text = text));
            else status.Text = text;
        }
    }
}
