/*
 * Answers environment-info queries by reading the installation name, client server address and
 * version info from the FlowServerContact it was given.
 */
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;

namespace ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo
{
    public class EnvironmentInfoBridge : IEnvironmentInfoQuerist
    {
        public EnvironmentInfoBridge(FlowServerContact server)
        {
            Server = server;
        }

        public FlowServerContact Server { get; }

        public string ServerName() => Server.ServerInfo.InstallationName;

        public string ServerUrl() => Server.FlowClient.ServerAddress;

        public string ServerVersion() => Server.NcAssemblyVersion.VersionInfo;
    }
}
