/*
 * Assembles the server's file-based storage: each data area gets its own SQLite database under a
 * subfolder of the root path, wrapped in a Crud source object and exposed through the
 * IExtendedServerDataSource properties. The constructor builds the stores and initializes every
 * source through AddSource, which also records it for Reset. It then hands the execution and
 * flow-server-object sources, the only ones also given an archive store, to an Archiver. Archive
 * and IsArchiving delegate to that archiver, Reset wipes and re-creates every recorded source, and
 * migration goes to DataSourceMigrator with this whole instance.
 */
using System.Collections.Generic;
using System.IO;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.Crud.Impl;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.AdSync;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.ApplicationPackage;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Connector;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Device;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.EnvironmentConfiguration;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Event;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.ExternalProvider;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.HelpRequest;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.MenuConfiguration;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Migration;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.MonitoredApplication;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.OpenIdConfiguration;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Process;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Session;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.TaskCounter;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.User;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Workflow;
using ElbeRix.Flow.Server.DataSource.Migration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    public class CrudSqliteDataSource : IExtendedServerDataSource
    {
        private readonly INcLogger _ncLogger;
        private readonly string _rootPath;
        private readonly Archiver _archiver;
        /// <summary>
        /// Every source passed through AddSource, in constructor order; Reset walks this list, so a
        /// source not added through AddSource would not be wiped.
        /// </summary>
        private readonly List<ITableDeclarant> _tableDeclarants = new List<ITableDeclarant>();

        /// <summary>
        /// Each source name becomes a subfolder of rootPath; allVaults supplies the vaults some
        /// sources need, and archiveSettings configures the Archiver.
        /// </summary>
        public CrudSqliteDataSource(INcLogger ncLogger, string rootPath, VaultContainer allVaults, ForArchive archiveSettings)
        {
            _ncLogger = ncLogger;
            _rootPath = rootPath;
            // One encryption service, handed only to the user source.
            var encryptionService = new ConnectorPasswordEncryptionService();
            // A single JSON-backed serializer instance shared by every source that takes one.
            var crudSerializer = new CrudStoreSerializer(new JsonDotNetSerializer());

            // The property passed first only fixes T for AddSource; its value is ignored. The
            // initialized source is cast to the property's interface with as, so a source that did
            // not implement that interface would leave the property null.
            AdSyncSource = AddSource(AdSyncSource, new CrudAdSyncSource(CreateStore("AdSync")));
            ApplicationPackageSource = AddSource(ApplicationPackageSource, new CrudApplicationPackageSource(CreateStore("ApplicationPackage"), crudSerializer));
            ConnectorSource = AddSource(ConnectorSource, new CrudConnectorSource(CreateStore("Connectors"), crudSerializer));
            DeviceSource = AddSource(DeviceSource, new CrudDeviceSource(CreateStore("Devices")));
            EnvironmentConfigurationSource = AddSource(EnvironmentConfigurationSource, new CrudEnvironmentConfigurationSource(CreateStore("EnvironmentConfiguration"), crudSerializer, allVaults.LogoVault));
            EventSource = AddSource(EventSource, new CrudEventSource(CreateStore("Event")));
            // Executions get a live store at root/Executions/db and an archive store at
            // root/Executions/Archive/db, two separate database files.
            ExecutionSource = AddSource(ExecutionSource, new CrudExecutionSource(CreateStore("Executions"), CreateArchive("Executions"), crudSerializer, allVaults.ExecutionSourceVault));
            ExternalProvidersSource = AddSource(ExternalProvidersSource, new CrudExternalProviderSource(CreateStore("ExternalProviders")));
            FlowServerObjectSource = AddSource(FlowServerObjectSource, new CrudFlowServerObjectSource(CreateStore("FlowServerObjects"), CreateArchive("FlowServerObjects"), crudSerializer, allVaults.FlowServerVault));
            HelpRequestSource = AddSource(HelpRequestSource, new CrudHelpRequestSource(CreateStore("Help")));
            MenuConfigurationSource = AddSource(MenuConfigurationSource, new CrudMenuConfigurationSource(CreateStore("MenuConfigurations"), crudSerializer));
            MigrationSource = AddSource(MigrationSource, new CrudMigrationSource(CreateStore("Migrations")));
            MonitoredApplicationSource = AddSource(MonitoredApplicationSource, new CrudMonitoredApplicationSource(CreateStore("MonitoredApplications")));
            OpenIdConfigurationSource = AddSource(OpenIdConfigurationSource, new CrudOpenIdConfigurationSource(CreateStore("OpenIdConfiguration")));
            ProcessSource = AddSource(ProcessSource, new CrudProcessSource(CreateStore("Processes")));
            SessionSource = AddSource(SessionSource, new CrudSessionSource(CreateStore("Sessions")));
            UserSource = AddSource(UserSource, new CrudUserSource(CreateStore("Users"), encryptionService));
            // The task counter source keeps its data in the Transactions folder, not in a folder
            // named after the source.
            TaskCounterSource = AddSource(TaskCounterSource, new CrudTaskCounterSource(CreateStore("Transactions")));
            WorkflowSource = AddSource(WorkflowSource, new CrudWorkflowSource(CreateStore("Workflows"), crudSerializer, allVaults.WorkflowSourceVault));

            // Must come after the assignments above, since SetArchiveFlags receives the two
            // finished sources; moved earlier, it would get null.
            _archiver = new Archiver(archiveSettings);
            _archiver.SetArchiveFlags(ExecutionSource, FlowServerObjectSource);
        }

        /// <summary>
        /// Records sourceToBe for Reset, runs its Initialize through the Init extension, and
        /// returns it cast to T; the source argument exists only so that T can be inferred from the
        /// target property.
        /// </summary>
        private T AddSource<T, T2>(T source, T2 sourceToBe) where T : class where T2 : ITableDeclarant
        {
            _tableDeclarants.Add(sourceToBe);
            return sourceToBe.Init() as T;
        }

        public IAdSyncSource AdSyncSource { get; }
        public IApplicationPackageSource ApplicationPackageSource { get; }
        public IConnectorSource ConnectorSource { get; }
        public IDeviceSource DeviceSource { get; }
        public IEnvironmentConfigurationSource EnvironmentConfigurationSource { get; }
        public IEventSource EventSource { get; }
        public IExecutionSource ExecutionSource { get; }
        public IExternalProviderSource ExternalProvidersSource { get; }
        public IFlowServerObjectSource FlowServerObjectSource { get; }
        public IHelpRequestSource HelpRequestSource { get; }
        public IMenuConfigurationSource MenuConfigurationSource { get; }
        public IMigrationSource MigrationSource { get; }
        public IMonitoredApplicationSource MonitoredApplicationSource { get; }
        public IOpenIdConfigurationSource OpenIdConfigurationSource { get; }
        public IProcessSource ProcessSource { get; }
        public ISessionSource SessionSource { get; }
        public IUserSource UserSource { get; }
        public ITaskCounterSource TaskCounterSource { get; }
        public IWorkflowSource WorkflowSource { get; }

        /// <summary>
        /// Stores the admin profile as a server user, then saves the language through the
        /// environment configuration source.
        /// </summary>
        public void SeedDatabase(SharedUserProfile admin, SharedLanguage language)
        {
            UserSource.StoreOrUpdateUser(ServerUser.FromSharedUserProfile(admin));
            EnvironmentConfigurationSource.SaveLanguage(language);
        }

        /// <summary>
        /// Builds a new store on each call; the store's constructor creates the source's folder if
        /// it is missing, so Users under root becomes root/Users/db.
        /// </summary>
        private SqliteCrudStore CreateStore(string sourceName)
        {
            return new SqliteCrudStore(GetDbPath(sourceName));
        }

        private SqliteCrudStore CreateArchive(string sourceName)
        {
            return new SqliteCrudStore(GetArchivePath(sourceName));
        }

        private string GetDirectoryPath(string sourceName)
        {
            return Path.Combine(_rootPath, sourceName);
        }

        private string GetDbPath(string sourceName)
        {
            return Path.Combine(GetDirectoryPath(sourceName), "db");
        }

        /// <summary>
        /// Keeps archived rows in a separate database file inside an Archive subfolder of the
        /// source's folder.
        /// </summary>
        private string GetArchivePath(string sourceName)
        {
            return Path.Combine(GetDirectoryPath(sourceName), "Archive", "db");
        }

        /// <summary>
        /// Passes the same two sources whose flags were set in the constructor.
        /// </summary>
        public void Archive()
        {
            _archiver.Archive(ExecutionSource, FlowServerObjectSource);
        }

        public bool IsArchiving()
        {
            return _archiver.IsArchiving;
        }

        public void MigrateDataSourceToLatestVersion()
        {
            DataSourceMigrator.MigrateDataSourceToLatestVersion(this, _ncLogger);
        }

        /// <summary>
        /// For each recorded source, in registration order, WipeOut clears it and Initialize sets
        /// it up again, so the sources stay usable after a reset.
        /// </summary>
        public void Reset()
        {
            _tableDeclarants.ForEach(itm =>
            {
                itm.WipeOut();
                itm.Initialize();
            });
        }
    }
}
