/*
 * Asks the user to confirm uninstalling one instance and keeps the "remove data" choice in the
 * model's RemoveData value. On confirm it runs the presenter's Uninstall on a worker thread behind
 * a LoadingForm. The form's DialogResult then reports the outcome: OK on success, Abort after a
 * failure whose message was shown, and Cancel when the user backs out.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.UninstallForm
{
    /// <summary> Asks whether the instance's data goes too, then uninstalls it through the presenter. </summary>
    public class UninstallFormView : Form, IView
    {
        private readonly UninstallFormModel model;
        private readonly UninstallFormPresenter presenter;
        private readonly CheckBox removeData = new CheckBox { Text = "Remove data (the storage folder)", AutoSize = true, Location = new System.Drawing.Point(12, 40) };

        public UninstallFormView(UninstallFormModel model, UninstallFormPresenter presenter)
        {
            this.model = model;
            this.presenter = presenter;
            Text = "Uninstall " + model.Config?.InstanceName;
            ClientSize = new System.Drawing.Size(360, 120);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            removeData.Checked = model.RemoveData.Value;
            // The checkbox writes straight into the model, so the presenter reads the user's
            // choice from RemoveData without the view passing it along.
            removeData.CheckedChanged += (a, b) => model.RemoveData.Value = removeData.Checked;
            var uninstall = new Button { Text = "Uninstall", Location = new System.Drawing.Point(12, 80), AutoSize = true };
            uninstall.Click += (a, b) => Uninstall();
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(120, 80), AutoSize = true };
            Controls.Add(new Label { Text = "Uninstall " + model.Config?.InstanceName + " from " + model.Site?.Name() + "?", AutoSize = true, Location = new System.Drawing.Point(12, 12) });
            Controls.Add(removeData);
            Controls.Add(uninstall);
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        private void Uninstall()
        {
            var loadingForm = new LoadingForm("Uninstalling...");
            // Captured by the worker lambda and read only after ShowDialog returns, which happens
            // once the task has finished and the loading form has closed itself.
            Exception error = null;
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                try { await presenter.Uninstall(); }
                catch (Exception e) { error = e; }
            }));
            loadingForm.ShowDialog(this);
            if (error != null)
                MessageBox.Show(this, error.Message, "Uninstall failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Setting DialogResult on a modal form closes it, so the caller sees OK or Abort.
            DialogResult = error == null ? DialogResult.OK : DialogResult.Abort;
        }
    }
}
