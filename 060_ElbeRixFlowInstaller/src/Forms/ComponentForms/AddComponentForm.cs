/*
 * A dialog that lists the packages an instance can still add and installs the chosen ones beside
 * it. The selector runs in Add mode and receives the package types already installed, with the
 * instance's version as both version arguments. The Install button validates the selection, then
 * runs InstallAdditionalComponents on a background task behind a loading dialog that receives
 * progress through UpdateStatus. On success DialogResult becomes OK; on failure the error is shown
 * and the form stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Forms.ComponentForms
{
    /// <summary> Picks components an instance lacks (at its version) and installs them beside it (InstallAdditionalComponents). </summary>
    public class AddComponentForm : Form
    {
        private readonly INcLogger logger;
        private readonly IServerManager serverManager;
        private readonly ISite site;
        private readonly string applicationPath;
        private readonly InstanceConfig config;
        private readonly ComponentsSelectorControl selector;

        public AddComponentForm(INcLogger logger, IServerManager serverManager, ISite site, string applicationPath, IPackageService packageService,
            List<IPackageWrapper> availableVersions, InstanceConfig config, IEnumerable<IComponentHandler> installedComponents)
        {
            this.logger = logger;
            this.serverManager = serverManager;
            this.site = site;
            this.applicationPath = applicationPath;
            this.config = config;
            Text = "Add Component to " + config.InstanceName;
            ClientSize = new System.Drawing.Size(480, 400);
            StartPosition = FormStartPosition.CenterParent;
            selector = new ComponentsSelectorControl(logger) { Dock = DockStyle.Fill, SelectionMode = ComponentSelectionMode.Add };
            // A null installedComponents counts as none installed; config.Version is passed for
            // both version arguments.
            selector.Bind(packageService, availableVersions, (installedComponents ?? Enumerable.Empty<IComponentHandler>()).Select(c => c.PackageType).ToList(), config.Version, config.Version);
            var install = new Button { Text = "Install", Dock = DockStyle.Bottom };
            // The async lambda lets the click handler await Install without blocking the UI
            // thread.
            install.Click += async (a, b) => await Install();
            Controls.Add(selector);
            Controls.Add(install);
        }

        private async Task Install()
        {
            // An invalid selection stops here, and the selector is left to report the problem.
            if (!selector.ValidatePackages()) return;
            // The selection is read on the UI thread, before the background task starts.
            var packages = selector.SelectedPackages();
            var loadingForm = new LoadingForm("Installing components...");
            Exception error = null;
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                try
                {
                    await new InstallService(serverManager, logger, new InstallToolsWrappers(logger))
                        .InstallAdditionalComponents(site, applicationPath, packages, loadingForm.UpdateStatus, config);
                }
                catch (Exception e)
                {
                    logger.LogError("Adding components failed", e);
                    // The exception is kept rather than rethrown, so it is reported after the
                    // loading dialog closes.
                    error = e;
                }
            }));
            loadingForm.ShowDialog(this);
            // On failure the form stays open with its selection, so the user can try again.
            if (error != null)
            {
                MessageBox.Show(this, error.Message, "Add component failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Setting DialogResult on the modal form closes it with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
