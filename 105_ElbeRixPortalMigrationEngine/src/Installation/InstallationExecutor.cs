using System;

namespace ElbeRix.Portal.MigrationEngine.Installation
{
    /// <summary>
    /// Runs the portal installation (the web app's installation page starts it).
    /// </summary>
    public class InstallationExecutor : IInstallationExecutor
    {
        private readonly PortalInstallation portalInstallation;

        public InstallationExecutor(PortalInstallation portalInstallation)
        {
            this.portalInstallation = portalInstallation ?? throw new ArgumentNullException(nameof(portalInstallation));
        }

        public void Execute()
        {
            portalInstallation.Install();
        }
    }
}
