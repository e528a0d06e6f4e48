/*
 * Shows which Portal 2 version will be installed for one instance, then installs it on a
 * background task while a modal loading dialog is open. Bind must run before DownloadAndInstall,
 * because it stores the instance config and fills the packages dictionary that the install reads.
 * The install rebuilds the installation config for the instance's IIS application, wires a
 * Portal2InstallationStrategy with its services and awaits its Install. A failure is logged and
 * kept, then shown in the closing message box rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Flow.Installer.Forms;
using ElbeRix.Flow.Installer.Services;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Controls.Portal2Controls
{
    /// <summary>
    /// Shows the Portal2 packages (front end, web API, session service) offered for an instance and installs
    /// them through Portal2InstallationStrategy.
    /// </summary>
    public class Portal2InstallControl : UserControl
    {
        private readonly INcLogger logger;
        private readonly Label packagesLabel = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };
        private InstanceConfig instanceConfig;
        /// <summary>
        /// Filled by Bind with whatever GetLatestPackage returns for each of the three Portal2
        /// package types, and handed unchanged to both the installation config and the strategy.
        /// </summary>
        private Dictionary<PackageType, IPackageWrapper> packages;

        public Portal2InstallControl(INcLogger logger)
        {
            this.logger = logger;
            Controls.Add(packagesLabel);
        }

        /// <summary> Picks the latest Portal2 packages; throws ArgumentNullException when no repository was loaded (offline). </summary>
        public void Bind(InstanceConfig config)
        {
            instanceConfig = config;
            var packageService = InstallServicesFactory.GetService<IPackageService>();
            packages = new Dictionary<PackageType, IPackageWrapper>();
            foreach (var type in new[] { PackageType.Portal2Frontend, PackageType.Portal2Backend, PackageType.Portal2SessionService })
                packages[type] = packageService.GetLatestPackage(type);
            // The ?. stops a missing frontend package from throwing here, but the label then has
            // no version text, e.g. "Portal 2  will be installed for Main.".
            packagesLabel.Text = "Portal 2 " + packages[PackageType.Portal2Frontend]?.VersionString + " will be installed for " + config.InstanceName + ".";
        }

        public void DownloadAndInstall()
        {
            var loadingForm = new LoadingForm("Installing Portal 2...");
            // Set inside the background task and read only after ShowDialog returns, so the
            // message box sees the outcome.
            Exception error = null;
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                try
                {
                    // The using block disposes the server manager once the strategy's Install has
                    // finished or thrown.
                    using (var serverManager = InstallServicesFactory.GetService<IServerManager>())
                    {
                        var installTools = new InstallToolsWrappers(logger);
                        var site = serverManager.Site(instanceConfig.SiteName);
                        // The installation config is rebuilt from the instance's existing IIS site
                        // and application path, not from the wizard's settings.
                        var installConfig = new InstallService(serverManager, logger, installTools)
                            .RecreateInstallationConfig(site, instanceConfig.ApplicationPath, packages, instanceConfig);
                        var packageService = InstallServicesFactory.GetService<IPackageService>();
                        // The 6.12 strategy gets the same server manager, instance config and
                        // installation config as the new strategy, so both work on one state.
                        var strategy = new Portal2InstallationStrategy(serverManager, new WebServerService(),
                            new Portal2PackageInstallationService(new ScriptService(), packageService, installTools, instanceConfig),
                            new BackupService(),
                            new Portal2612InstallationStrategy(serverManager, new WebServerService(), new Portal2ApplicationFolderService(instanceConfig),
                                installTools, new FileService(), instanceConfig, installConfig),
                            new Portal2ApplicationFolderService(instanceConfig), packageService, instanceConfig, installConfig);
                        await strategy.Install(site.ComposeAppUrl(instanceConfig.ApplicationPath.Trim('/')), instanceConfig.ServerBaseUrl, packages);
                    }
                }
                catch (Exception e)
                {
                    logger.LogError("Portal 2 install failed", e);
                    // Any exception is kept rather than rethrown, so the task ends normally and
                    // the result appears in the message box.
                    error = e;
                }
            }));
            // Blocks the UI thread until the loading dialog closes, so the message box below comes
            // only after that.
            loadingForm.ShowDialog(this);
            // A null error gives the success text with an Information icon; otherwise the
            // exception's message is shown with an Error icon.
            MessageBox.Show(this, error?.Message ?? "Portal 2 installed", "Portal 2", MessageBoxButtons.OK, error == null ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }
    }
}
