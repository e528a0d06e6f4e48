/*
 * Builds the settings for installing the portal front end, its web API and its session service on
 * top of ConfigurationBase. Both constructors take the application names from the instance config
 * and strip their slashes. They look up or generate the application pool names through the
 * registered server manager, which must be a DotNetServerManager. They then derive the API,
 * session service and execution URLs from one external address. The first constructor takes that
 * address directly; the second gets it from stored Portal2Settings and, for an installed version,
 * reuses the site's existing pool names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Services;

namespace ElbeRix.Flow.Installer.Domain.Configuration
{
    public class Portal2Configuration : ConfigurationBase
    {
        public string Portal2WebApiAddress { get; }
        public string SessionServiceAddress { get; }
        public string ExecutionUrl { get; }
        public string ExternalAddress { get; }
        public string FrontEndApplicationName { get; }
        public string BackEndApplicationName { get; }
        public string SessionServiceApplicationName { get; }

        public string AppPoolName { get; }

        public string SessionServiceAppPoolName { get; private set; }

        public string SsoCommonSecret { get; private set; }

        public bool EnableSso { get; }

		public bool UseNgClient { get; }

		/// <summary>
		/// Starts empty; only the settings-based constructor assigns it and UseNgClient, so the
		/// other constructor leaves UseNgClient false and NgClient empty.
		/// </summary>
		public string NgClient { get; } = string.Empty;

		/// <summary>
		/// config.Portal2Version is evaluated for the base call before any check runs, so a null
		/// config throws there and never reaches the base constructor's ArgumentException.
		/// </summary>
		public Portal2Configuration(string flowServerAddress, InstanceConfig config, int port, string installDirectory, string storageDirectory, string externalAddress, string ssoCommonSecret, bool enableSso)
            : base(flowServerAddress, config, port, installDirectory, storageDirectory, config.Portal2Version)
        {
            var errors = new List<string>();

            if (string.IsNullOrEmpty(flowServerAddress))
                errors.Add(nameof(flowServerAddress));

            if (string.IsNullOrEmpty(installDirectory))
                errors.Add(nameof(installDirectory));
            if (string.IsNullOrEmpty(storageDirectory))
                errors.Add(nameof(storageDirectory));

            if (string.IsNullOrEmpty(externalAddress))
                errors.Add(nameof(externalAddress));

            if (string.IsNullOrEmpty(externalAddress))
                errors.Add(nameof(externalAddress));

            if (errors.Any())
            {
                throw new ArgumentException("Invalid argument: " + string.Join(", ", errors));
            }

            // Trim('/') strips leading and trailing slashes, e.g. "/Portal2/" becomes "Portal2",
            // so the names can be joined with "/" below and with "." for pool names.
            FrontEndApplicationName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2").Trim('/');
            BackEndApplicationName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2.Web.Api").Trim('/');
            SessionServiceApplicationName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2.Session.Service").Trim('/');
            var dotNetServerManager = InstallServicesFactory.GetService<IServerManager>() as DotNetServerManager;
            AppPoolName = dotNetServerManager.GenerateAppPoolName(config.SiteName + "." + FrontEndApplicationName);
            SessionServiceAppPoolName = dotNetServerManager.GenerateAppPoolName(config.SiteName + "." + SessionServiceApplicationName);

            if (!externalAddress.EndsWith("/"))
                externalAddress += "/";
            Portal2WebApiAddress = externalAddress + BackEndApplicationName + "/api/";
            SessionServiceAddress = externalAddress + SessionServiceApplicationName;
            // ExecutionUrl and SessionServiceAddress are built from the same two parts, so they
            // always start with the same value.
            ExecutionUrl = externalAddress + SessionServiceApplicationName;
            ExternalAddress = externalAddress;

            SsoCommonSecret = ssoCommonSecret;
            EnableSso = enableSso;
        }

        /// <summary>
        /// Rebuilds the configuration from previously stored settings, with the folders taken from
        /// the application folder service.
        /// </summary>
        public Portal2Configuration(Portal2Settings settings, InstanceConfig config, int port, IApplicationFolderService applicationFolderService, string ssoCommonSecret, bool enableSso)
            : base(settings.FlowServerAddress, config, port, applicationFolderService.InstallationFolder, applicationFolderService.StorageFolder, config.Portal2Version)
        {
            FrontEndApplicationName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2").Trim('/');
            BackEndApplicationName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2.Web.Api").Trim('/');
            SessionServiceApplicationName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2.Session.Service").Trim('/');
            var dotNetServerManager = InstallServicesFactory.GetService<IServerManager>() as DotNetServerManager;

            if (Version.Major != 0)
            {
                // Reads the pool that the existing site application actually uses rather than
                // generating a new name, so an installed application keeps its pool.
                AppPoolName = dotNetServerManager.Site(config.SiteName).ApplicationPoolName($"/{FrontEndApplicationName}");
                SessionServiceAppPoolName = dotNetServerManager.Site(config.SiteName).ApplicationPoolName($"/{SessionServiceApplicationName}");
            }
            else // WAS UNINSTALLED
            {
                AppPoolName = dotNetServerManager.GenerateAppPoolName(config.SiteName + "." + FrontEndApplicationName);
                SessionServiceAppPoolName = dotNetServerManager.GenerateAppPoolName(config.SiteName + "." + SessionServiceApplicationName);
            }

            // No trailing slash is added here, so the URLs below depend on the extracted address
            // ending in "/".
            ExternalAddress = ExtractExternalAddress(config, settings);
            Portal2WebApiAddress = ExternalAddress + BackEndApplicationName + "/api/";
            SessionServiceAddress = ExternalAddress + SessionServiceApplicationName;
            ExecutionUrl = ExternalAddress + SessionServiceApplicationName;

            SsoCommonSecret = ssoCommonSecret;
            EnableSso = enableSso;

			UseNgClient = settings.UseNgClient;
			NgClient = settings.NgClient;
		}

        /// <summary>
        /// Uses ordinal string comparison; an equal name, including null against null, leaves the
        /// value untouched.
        /// </summary>
        public void UpdateSessionServiceAppPoolName(string newAppPoolName)
        {
            if (string.Equals(SessionServiceAppPoolName, newAppPoolName))
            {
                return;
            }

            SessionServiceAppPoolName = newAppPoolName;
        }

        private static string ExtractExternalAddress(InstanceConfig config, Portal2Settings settings)
        {
            var appName = InstanceConfigExtensions.GetApplicationPath(config, "Client.Portal2.Web.Api").Trim('/');
            return settings.Path.TrimEnd('/')
                .Replace(settings.Path.Contains(appName) ? $"{appName}/api" : $"{InstanceConfigExtensions.GetInstanceRoot(config)}.Portal2/api", string.Empty);
        }
    }
}
