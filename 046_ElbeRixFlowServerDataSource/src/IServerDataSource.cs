/*
 * Aggregates one source interface per data area behind a single object, covering users, sessions,
 * processes, executions, workflows, connectors, events, directory sync, devices, packages and
 * more. It also offers a call that migrates the underlying store to its latest version.
 */
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource
{
    public interface IServerDataSource
    {
        /// <summary>
        /// IMigration.ExecuteMigration receives this object, so migrations reach data through these
        /// properties.
        /// </summary>
        void MigrateDataSourceToLatestVersion();

        IUserSource UserSource { get; }

        ISessionSource SessionSource { get; }

        IProcessSource ProcessSource { get; }

        IExecutionSource ExecutionSource { get; }

        IWorkflowSource WorkflowSource { get; }

        IFlowServerObjectSource FlowServerObjectSource { get; }

        IConnectorSource ConnectorSource { get; }

        IMenuConfigurationSource MenuConfigurationSource { get; }

        IEnvironmentConfigurationSource EnvironmentConfigurationSource { get; }

        IEventSource EventSource { get; }

        IHelpRequestSource HelpRequestSource { get; }

        /// <summary>
        /// CrudAdSyncSource is one implementation of this contract.
        /// </summary>
        IAdSyncSource AdSyncSource { get; }

        ITaskCounterSource TaskCounterSource { get; }

        IMonitoredApplicationSource MonitoredApplicationSource { get; }

        IMigrationSource MigrationSource { get; }

        IDeviceSource DeviceSource { get; }

        IExternalProviderSource ExternalProvidersSource { get; }

        IOpenIdConfigurationSource OpenIdConfigurationSource { get; }

        IApplicationPackageSource ApplicationPackageSource { get; }
    }
}
