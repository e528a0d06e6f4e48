/*
 * A two-step install wizard in one form. instancePanel and step3 fill the same area, and only one
 * of them is visible at a time. The constructor fills defaults: folders on the drive of the
 * current directory, IIS sites from the server manager and server packages from the model. Next
 * checks the first panel and switches to Step3, and Step3's Next builds an InstallConfig and runs
 * InstallService.Install on a background task behind a loading dialog. On success InstallResult
 * holds the outcome and DialogResult is OK. The server manager is owned by the form and disposed
 * with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Controls.InstallPanels;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.InstallForm
{
    /// <summary>
    /// The install wizard: first the instance (name, folders, IIS site, server package), then the server's
    /// settings (Step3), whose install button runs InstallService.Install. InstallResult holds the outcome.
    /// </summary>
    public class InstallFormView : Form, IView
    {
        private readonly IPackageService packageService;
        private readonly InstallFormModel model;
        private readonly INcLogger logger;
        /// <summary>
        /// Created when the form is built and disposed in Dispose, so it lives exactly as long as
        /// the form.
        /// </summary>
        private readonly IServerManager serverManager = InstallServicesFactory.GetService<IServerManager>();
        private readonly TableLayoutPanel instancePanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
        /// <summary>
        /// With this default name GetIisAppName gives "Elberix.Flow.Server" for the server.
        /// </summary>
        private readonly TextBox environmentName = new TextBox { Text = "Elberix Flow", Dock = DockStyle.Fill };
        private readonly TextBox applicationPath = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox storagePath = new TextBox { Dock = DockStyle.Fill };
        private readonly ComboBox site = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly ComboBox serverPackage = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly CheckBox installPortal2 = new CheckBox { Text = "Install Portal 2 afterwards", AutoSize = true };
        private readonly Step3 step3;

        public InstallResult InstallResult { get; private set; }

        public InstallFormView(IPackageService packageService, InstallFormModel model, INcLogger logger)
        {
            this.packageService = packageService;
            this.model = model;
            this.logger = logger;
            Text = "Install New";
            ClientSize = new System.Drawing.Size(540, 480);
            StartPosition = FormStartPosition.CenterParent;

            // For a current directory on C: this gives "C:\Elberix" and "C:\Elberix\Data".
            var root = Path.GetPathRoot(Environment.CurrentDirectory);
            applicationPath.Text = Path.Combine(root, "Elberix");
            storagePath.Text = Path.Combine(root, "Elberix", "Data");
            // The first site is preselected; with no sites none is selected, and ShowSettings then
            // refuses to go on.
            site.Items.AddRange(serverManager.Sites().Select(s => s.Name()).ToArray<object>());
            if (site.Items.Count > 0) site.SelectedIndex = 0;
            // A null package list from the model is treated as empty.
            serverPackage.Items.AddRange((model.PackageWrappers ?? new List<IPackageWrapper>()).ToArray<object>());
            if (serverPackage.Items.Count > 0) serverPackage.SelectedIndex = 0;

            var localPackage = new Button { Text = "Local package...", AutoSize = true };
            localPackage.Click += (a, b) => ChooseLocalPackage();
            var next = new Button { Text = "Next", AutoSize = true };
            next.Click += (a, b) => ShowSettings();
            // Each call adds a label and then its control; with two columns, each call fills one
            // row.
            void Row(string label, Control control)
            {
                instancePanel.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
                instancePanel.Controls.Add(control);
            }
            Row("Environment name", environmentName);
            Row("Installation folder", applicationPath);
            Row("Storage folder", storagePath);
            Row("IIS site", site);
            Row("Server version", serverPackage);
            Row("", localPackage);
            Row("", installPortal2);
            Row("", next);

            // Step3 starts hidden, and its help delegate opens the help page with Process.Start.
            step3 = new Step3((a, b) => System.Diagnostics.Process.Start("https://help.example/installation-and-upgrade/new-installation")) { Dock = DockStyle.Fill, Visible = false };
            // Going back only swaps visibility, so values entered on either panel are kept.
            step3.Back += (a, b) => { step3.Visible = false; instancePanel.Visible = true; };
            step3.Next += async (a, b) => await Install();
            Controls.Add(step3);
            // Both panels fill the form, so visibility alone decides which one shows.
            Controls.Add(instancePanel);
        }

        private void ChooseLocalPackage()
        {
            using (var dialog = new OpenFileDialog { Filter = "NuGet package (*.nupkg)|*.nupkg" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // A package that loads is put at the top and selected; if loading throws, the
                    // list stays unchanged and the error is shown.
                    var package = packageService.GetLocalPackage(PackageType.Server, dialog.FileName);
                    serverPackage.Items.Insert(0, package);
                    serverPackage.SelectedIndex = 0;
                }
                catch (Exception e)
                {
                    MessageBox.Show(this, e.Message, "Package", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void ShowSettings()
        {
            // All three choices are required before Step3 can be reached.
            if (site.SelectedItem == null || serverPackage.SelectedItem == null || string.IsNullOrWhiteSpace(environmentName.Text))
            {
                MessageBox.Show(this, "Choose an environment name, an IIS site and a server package", "Validation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Uses ordinal, case-sensitive string equality, so "Main" blocks only "Main" and not
            // "main".
            if (model.InstanceConfigs.Any(c => c.InstanceName == environmentName.Text))
            {
                MessageBox.Show(this, environmentName.Text + " already exists", "Validation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The site object is looked up by the chosen name, so Step3 can build its default URL
            // from it.
            var selectedSite = serverManager.Site((string)site.SelectedItem);
            step3.SetDefaultUrl(selectedSite);
            // Step3 is given the chosen package's version to decide what it shows.
            step3.SetVisibility(((IPackageWrapper)serverPackage.SelectedItem).Version);
            instancePanel.Visible = false;
            step3.Visible = true;
        }

        private async Task Install()
        {
            // The first panel's values go into a new config that Step3 completes with its own
            // settings; each install gets a fresh SSO secret.
            var config = step3.BuildConfig(new InstallConfig
            {
                EnvironmentName = environmentName.Text,
                ApplicationPath = applicationPath.Text,
                StoragePath = storagePath.Text,
                SelectedSite = serverManager.Site((string)site.SelectedItem),
                InstallPortal2 = installPortal2.Checked,
                SsoCommonSecret = Guid.NewGuid().ToString("N"),
                Packages = new Dictionary<PackageType, IPackageWrapper> { [PackageType.Server] = (IPackageWrapper)serverPackage.SelectedItem }
            });
            var installService = new InstallService(serverManager, logger, new InstallToolsWrappers(logger));
            var loadingForm = new LoadingForm("Installing...");
            Exception error = null;
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                try
                {
                    // Set on the background thread and read by callers only after the form closes
                    // with OK.
                    InstallResult = await installService.Install(config, loadingForm.UpdateStatus);
                }
                catch (Exception e)
                {
                    logger.LogError("Install failed", e);
                    error = e;
                }
            }));
            loadingForm.ShowDialog(this);
            // After a failure InstallResult keeps its earlier value, and the form stays open so
            // the user can retry.
            if (error != null)
            {
                MessageBox.Show(this, error.Message, "Install failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Closing with OK tells the caller that InstallResult is valid.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            // The server manager is released only on an explicit Dispose, not during finalization.
            if (disposing) serverManager.Dispose();
            base.Dispose(disposing);
        }
    }
}
