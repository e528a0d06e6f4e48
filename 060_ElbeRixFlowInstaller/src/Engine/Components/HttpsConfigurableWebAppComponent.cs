/*
 * Keeps a web app component's endpoint binding settings across reinstalls. ExtractConfiguration
 * runs the base extraction, then reads the service and client endpoint binding configurations from
 * the component's web.config into two fields. ApplyConfiguration runs the base step, then writes
 * those same dictionaries back to the same file. The fields are the only state shared between the
 * two calls, so ExtractConfiguration must run on the same instance first; otherwise the empty
 * dictionaries from the field initializers are passed on.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    /// <summary>
    /// Common components setup and configuration logic for components that are https ready
    /// </summary>
    public abstract class HttpsConfigurableWebAppComponent : SimpleWebAppComponent
    {
        private Dictionary<string, Dictionary<string, string>> serviceEndpointBindingConfigurations = new();
        private Dictionary<string, string> clientEndpointBindingConfigurations = new();

        public HttpsConfigurableWebAppComponent(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfiguration) : base(logger, installTools, webConfiguration)
        {
        }

        public override void ExtractConfiguration(string environmentName, Wrappers.ISite site)
        {
            base.ExtractConfiguration(environmentName, site);
            serviceEndpointBindingConfigurations = webConfigurationManager.GetServicesEndpointBindingConfigurations(GetWebConfigAppPath());
            clientEndpointBindingConfigurations = webConfigurationManager.GetClientEndpointBindingConfigurations(GetWebConfigAppPath());
        }

        public string GetWebConfigAppPath()
        {
            // Built from the inherited AppPath and FolderName, e.g. AppPath "C:\Flow" and
            // FolderName "Server" give "C:\Flow\Server\web.config".
            return AppPath + "\\" + FolderName + "\\web.config";
        }

        public override void ApplyConfiguration(string environmentName, Wrappers.ISite site, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            base.ApplyConfiguration(environmentName, site, installationResults);
            webConfigurationManager.SetServicesEndpointBindingConfigurations(GetWebConfigAppPath(), serviceEndpointBindingConfigurations);
            webConfigurationManager.SetClientEndpointBindingConfigurations(GetWebConfigAppPath(), clientEndpointBindingConfigurations);
        }
    }
}
