namespace Elberix.Connector.Service.Core
{
    /// <summary>
    /// A custom type you can use to set constants that apply to this service overall.
    /// </summary>
    public interface IConnectorServiceInformation
    {
        /// <summary>
        /// The machine wide unique Id of this service.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Name that will be displayed in different GUIs.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Description that will be displayed in different GUIs.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Species of connector which determines the version of the Studio that is used for configuration.
        /// </summary>
        string Species { get; set; }

        /// <summary>
        /// Human readable version of the Species, for usage when a non-tech name is needed in a GUI.
        /// </summary>
        string SpeciesFriendlyName { get; set; }

        /// <summary>
        /// Version number for this service.
        /// </summary>
        string Version { get;  }

        /// <summary>
        /// Suffix that goes with Version, for example to mark a prerelease build.
        /// </summary>
        string VersionSuffix { get; set; }

        /// <summary>
        /// True when this service build is a prerelease.
        /// </summary>
        bool IsPrerelease { get; set; }

        /// <summary>
        /// Boolean representing whether the Configuration GUI should display the Test Connection - button.
        /// </summary>
        bool CanTestCredentials { get; set; }

        /// <summary>
        /// Boolean representing whether existing configurations should be migrated from the older GUI to the new GUI. Only relevant if transitioning from Configuration GUI v2 to Configuration GUI v3.
        /// </summary>
        bool MigrateExistingConfigurations { get; set; }

        /// <summary>
        /// Default <see cref="TimeSpan"/> to use in case there is no long poll timeout specified in the HTTP requests towards this service.
        /// </summary>
        /// <remarks>
        /// Long poll timeout will be provided by the service base in the HTTP requests made by the NGX service.
        /// </remarks>
        TimeSpan DefaultPollTimeout { get; set; }

        /// <summary>
        /// Addresses that the service will listen to requests on when self-hosting.
        /// </summary>
        HostingAddresses HostingAddresses { get; set; }

        /// <summary>
        /// Settings for the service's static web content, of the type named wwwroot.
        /// </summary>
        wwwroot wwwroot { get; set; }

        /// <summary>
        /// Boolean representing whether the service should allow incoming HTTP API calls.
        /// </summary>
        bool? EnableHttpApi { get; set; }

        /// <summary>
        /// Boolean representing whether the service should allow incoming HTTP Poll calls, and subsequently poll scenarios.
        /// </summary>
        bool EnableHttpPoll { get; set; }

        /// <summary>
        /// Nullable, so leaving it unset can be told apart from an explicit true or false.
        /// </summary>
        bool? EnableApiControllers { get; set; }

        /// <summary>
        /// Type that implements INavMenu used in the Admin GUI.
        /// </summary>
        string NavMenuTypeName { get; set; }

        /// <summary>
        /// Boolean determining if the configuration includes database management.
        /// </summary>
        bool HasDatabaseManagement { get; set; }

        /// <summary>
        /// String representing the path where the database backup will be stored.
        /// </summary>
        string DatabaseBackupPath { get; set; }
    }
}
