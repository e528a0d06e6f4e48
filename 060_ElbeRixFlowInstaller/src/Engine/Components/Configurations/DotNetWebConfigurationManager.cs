/*
 * Reads and writes parts of .NET configuration files for the installer. App settings come from a
 * site application's web.config, opened through ISite. WCF client and service endpoint data come
 * from any config file opened as a mapped exe configuration. Each Get method flattens values into
 * dictionaries that the matching Set method can write back onto a freshly opened file. Each Set
 * method changes only entries whose key appears in both the dictionary and the file, then saves
 * once.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel.Configuration;
using System.Web.Configuration;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using Configuration = System.Configuration.Configuration;
using File = System.IO.File;

namespace ElbeRix.Flow.Installer.Engine.Components.Configurations
{
	public class DotNetWebConfigurationManager : IWebConfigurationManager
	{
		/// <summary>
		/// Copies only keys that exist in the web.config; requested keys missing from the file are
		/// skipped. A key listed twice in relevantKeys makes Dictionary.Add throw.
		/// </summary>
		public Dictionary<string, string> GetAppSettings(string appName, ISite site, IEnumerable<string> relevantKeys)
		{
			var extractedAppSettings = new Dictionary<string, string>();

			var appSettings = GetWebConfigAppSettings(appName, site);

			var appSettingKeys = appSettings.AllKeys;
			foreach (var relevantKey in relevantKeys)
			{
				if (appSettingKeys.Contains(relevantKey))
				{
					var appSettingValue = appSettings[relevantKey].Value.ToString();
					extractedAppSettings.Add(relevantKey, appSettingValue);
				}
			}

			return extractedAppSettings;
		}

		/// <summary>
		/// Keys absent from extractedConfig are left untouched, but Save is called even when
		/// nothing was set.
		/// </summary>
		public void SetAppSettings(IConfiguration configuration, Dictionary<string, string> extractedConfig, IEnumerable<string> relevantKeys)
		{
			foreach (var relevantKey in relevantKeys)
			{
				if (extractedConfig.TryGetValue(relevantKey, out var value))
				{
					configuration.SetSetting(relevantKey, value);
				}
			}

			configuration.Save();
		}

        public IConfiguration GetConfiguration(string appName, ISite site)
        {
            return new DotNetConfiguration(appName, site);
        }

        private static KeyValueConfigurationCollection GetWebConfigAppSettings(string appName, ISite site) {
			return GetWebConfig(appName, site).AppSettings.Settings;
		}

        private static Configuration GetWebConfig(string appName, ISite site)
        {
            // The application is addressed as a virtual path under the site, so appName must not
            // start with "/".
            return site.OpenWebConfiguration($"/{appName}");
        }

        /// <summary>
        /// Opens an arbitrary file as an application config with no user-level merging, which lets
        /// the same WCF section reading work on any config path.
        /// </summary>
        private static Configuration GetExeConfig(string configFilePath)
        {
            return ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap()
            {
                ExeConfigFilename = configFilePath
            }, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// Maps endpoint name to address; two client endpoints with the same name make Add throw.
        /// </summary>
        public Dictionary<string, string> GetClientEndpointsAddresses(string searchPath)
        {
            var config = GetExeConfig(searchPath);
            var endpoints = ServiceModelSectionGroup.GetSectionGroup(config).Client.Endpoints;
            var configEndpoints = new Dictionary<string, string>();

            for (int i = 0; i < endpoints.Count; i++)
            {
                var endPoint = endpoints[i];
                configEndpoints.Add(endPoint.Name, endPoint.Address.ToString());
            }

            return configEndpoints;
        }

        /// <summary>
        /// Endpoints are matched by name; endpoints without an entry in addresses keep their
        /// current address. Each new address must parse as an absolute Uri or the constructor
        /// throws before Save.
        /// </summary>
        public void SetClientEndpointAddresses(string configFilePath, Dictionary<string, string> addresses)
        {
            var config = GetExeConfig(configFilePath);
            var endpointsConfigSection = ServiceModelSectionGroup.GetSectionGroup(config);
            var endpoints = endpointsConfigSection.Client.Endpoints;

            for (int i = 0; i < endpoints.Count; i++)
            {
                var endPoint = endpoints[i];
                var endPointName = endPoint.Name;
                if (addresses.TryGetValue(endPointName, out var endpointAddress)
                    && !endpointAddress.Equals(endPoint.BindingConfiguration)
                    )
                {
                    endPoint.Address = new Uri(addresses[endPoint.Name]);
                }
            }

            config.Save();
        }

        /// <summary>
        /// Result is service name to (contract to binding configuration name); a service with two
        /// endpoints for the same contract, or two services with the same name, makes Add throw.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetServicesEndpointBindingConfigurations(string configFilePath)
        {
            var config = GetExeConfig(configFilePath);
            var services = ServiceModelSectionGroup.GetSectionGroup(config).Services.Services;
            var servicesEndpointConfigurations = new Dictionary<string, Dictionary<string, string>>();

            foreach (ServiceElement service in services)
            {
                var configEndpoint = new Dictionary<string, string>();
                for (int i = 0; i < service.Endpoints.Count; i++)
                {
                    configEndpoint.Add(
                            service.Endpoints[i].Contract, service.Endpoints[i].BindingConfiguration
                    );
                }

                servicesEndpointConfigurations.Add(service.Name, configEndpoint);
            }

            return servicesEndpointConfigurations;
        }

        /// <summary>
        /// Writes a binding name only where the service and contract both match and the value
        /// differs, so unmatched services and endpoints keep their current bindings.
        /// </summary>
        public void SetServicesEndpointBindingConfigurations(string configFilePath, Dictionary<string, Dictionary<string, string>> extractedServicesEndpointBindings)
        {
            var config = GetExeConfig(configFilePath);
            var services = ServiceModelSectionGroup.GetSectionGroup(config).Services.Services;

            foreach (ServiceElement service in services)
            {
                if (extractedServicesEndpointBindings.TryGetValue(service.Name, out var serviceEndpointBindings))
                {
                    for (int i = 0; i < service.Endpoints.Count; i++)
                    {
                        var endpointContract = service.Endpoints[i].Contract;
                        if (serviceEndpointBindings.TryGetValue(endpointContract, out var endpointBindingConfiguration)
                            && !endpointBindingConfiguration.Equals(service.Endpoints[i].BindingConfiguration)
                        )
                        {
                            service.Endpoints[i].BindingConfiguration = endpointBindingConfiguration;
                        }
                    }
                }
            }

            config.Save();
        }




        /// <summary>
        /// Keyed by contract, not by endpoint name, so two client endpoints sharing a contract make
        /// Add throw.
        /// </summary>
        public Dictionary<string, string> GetClientEndpointBindingConfigurations(string configFilePath)
        {
            var config = GetExeConfig(configFilePath);
            var endpoints = ServiceModelSectionGroup.GetSectionGroup(config).Client.Endpoints;

            var endpointBindingConfigurations = new Dictionary<string, string>();
            for (int i = 0; i < endpoints.Count; i++)
            {
                var endPoint = endpoints[i];
                endpointBindingConfigurations.Add(
                    endPoint.Contract, endPoint.BindingConfiguration
                );
            }

            return endpointBindingConfigurations;
        }

        /// <summary>
        /// Because matching is by contract, every client endpoint with a given contract receives
        /// the same binding configuration name.
        /// </summary>
        public void SetClientEndpointBindingConfigurations(string configFilePath, Dictionary<string, string> extractedClientEndpointBindings)
        {
            var config = GetExeConfig(configFilePath);
            var endpointsConfigSection = ServiceModelSectionGroup.GetSectionGroup(config);
            var endpoints = endpointsConfigSection.Client.Endpoints;

            for (int i = 0; i < endpoints.Count; i++)
            {
                var endPoint = endpoints[i];
                var endPointContract = endPoint.Contract;
                if (extractedClientEndpointBindings.TryGetValue(endPointContract, out var endpointBindingConfiguration)
                    && !endpointBindingConfiguration.Equals(endPoint.BindingConfiguration)
                )
                {
                    endPoint.BindingConfiguration = endpointBindingConfiguration;
                }
            }

            config.Save();
        }

        /// <summary>
        /// Saves after each single key, unlike SetAppSettings, which saves once after all keys.
        /// </summary>
        public void SetAppSetting(IConfiguration configuration, string key, string value)
        {
            configuration.SetSetting(key, value);
            configuration.Save();
        }
    }
}
