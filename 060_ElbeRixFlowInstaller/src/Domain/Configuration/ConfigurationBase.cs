/*
 * Holds the settings shared by every installer component configuration: server address, site name,
 * port, install and storage folders and a version. The constructor checks all required arguments
 * first and reports every bad one in a single ArgumentException, then normalises the address and
 * version before storing them. After construction only the version can change, through
 * UpdateVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Helpers;

namespace ElbeRix.Flow.Installer.Domain.Configuration
{
    public abstract class ConfigurationBase
    {
        public Version Version { get; private set; }
        public string InstallDirectory { get; }
        public string StorageDirectory { get; }
        public string FlowServerAddress { get; }
        public string WebSiteName { get; }
        public int Port { get; }

        /// <summary>
        /// Validation runs before any property is set, so a rejected call leaves no half-built
        /// object. A port of 0 or below, a null config and a null or empty string each add their
        /// parameter name to the message.
        /// </summary>
        protected ConfigurationBase(string flowServerAddress, InstanceConfig config, int port, string installDirectory, string storageDirectory, Version version)
        {
            var errors = new List<string>();

            if (port <= 0)
                errors.Add(nameof(port));

            if (config == null)
                errors.Add(nameof(config));

            if (string.IsNullOrEmpty(flowServerAddress))
                errors.Add(nameof(flowServerAddress));

            if (string.IsNullOrEmpty(installDirectory))
                errors.Add(nameof(installDirectory));
            if (string.IsNullOrEmpty(storageDirectory))
                errors.Add(nameof(storageDirectory));

            if (errors.Any())
            {
                throw new ArgumentException("Invalid argument: " + string.Join(", ", errors));
            }

            FlowServerAddress = flowServerAddress;
            if (FlowServerAddress.EndsWith("/"))
            {
                FlowServerAddress = FlowServerAddress.Substring(0, FlowServerAddress.Length - 1);
            }
            WebSiteName = config.SiteName;
            Port = port;
            InstallDirectory = installDirectory;
            StorageDirectory = storageDirectory;
            Version = version != null ? new Version(version.Major, version.Minor, version.Build, 0) : Version.Parse("0.0.0.0");
        }

        public void UpdateVersion(Version version)
        {
            // The version is replaced only when VersionHelpers.CompareToBuild(version, Version)
            // returns 1; any other result keeps the current one. Unlike the constructor, the new
            // value is stored as given, revision included.
            if (VersionHelpers.CompareToBuild(version, this.Version) != 1)
            {
                return;
            }
            this.Version = version;
        }
    }
}
