namespace Elberix.Flow.Studio.Launcher.Communication
{
    using Common.Communication;
    using Elberix.Flow.Studio.Launcher.Properties;
    using System;
    using System.ServiceModel;

    public class LauncherClient : ILauncherService
    {
        private readonly ILauncherService service;

        public LauncherClient()
        {
            // The endpoint address adds the current Windows user name to the base address, so each
            // user reaches a separate launcher endpoint; the binding comes from the
            // "ElberixFlowStudioLauncher" configuration entry.
            this.service = new ChannelFactory<ILauncherService>("ElberixFlowStudioLauncher")
                .CreateChannel(new EndpointAddress(string.Format("{0}/{1}/Launcher", Settings.Default.HostBaseAddress, Environment.UserName)));
        }

        /// <summary>
        /// Passes start parameters to the launcher that is already running.
        /// </summary>
        public void LauncherOpened(StartParameters parameters)
        {
            this.service.LauncherOpened(parameters);
        }
    }
}
