/*
 * Declares reading and writing of an application's app settings, endpoint bindings and client
 * endpoint addresses. Each Get method returns a string dictionary of the same shape the matching
 * Set method takes, so settings read from one configuration can be written into another.
 * relevantKeys is passed to both GetAppSettings and SetAppSettings.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Installer.Engine.Wrappers;

namespace ElbeRix.Flow.Installer.Engine.Components.Configurations
{
    public interface IWebConfigurationManager
    {
        Dictionary<string, string> GetAppSettings(string appName, ISite site, IEnumerable<string> relevantKeys);
        void SetAppSettings(IConfiguration configuration, Dictionary<string, string> extractedConfig, IEnumerable<string> relevantKeys);
        void SetAppSetting(IConfiguration configuration, string key, string value);
        /// <summary>
        /// The result is nested: each outer key maps to its own string-to-string map, the same
        /// shape SetServicesEndpointBindingConfigurations takes.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> GetServicesEndpointBindingConfigurations(string configFilePath);
        Dictionary<string, string> GetClientEndpointBindingConfigurations(string configFilePath);
        Dictionary<string, string> GetClientEndpointsAddresses(string configFilePath);
        void SetClientEndpointAddresses(string configFilePath, Dictionary<string, string> addresses);
        void SetServicesEndpointBindingConfigurations(string configFilePath, Dictionary<string, Dictionary<string, string>> extractedServicesEndpointBindings);
        void SetClientEndpointBindingConfigurations(string configFilePath, Dictionary<string, string> extractedServicesEndpointBindings);
        /// <summary>
        /// Returns the IConfiguration that SetAppSettings and SetAppSetting take as their first
        /// argument.
        /// </summary>
        IConfiguration GetConfiguration(string appName, ISite site);
    }
}
