/*
 * Builds one SQL Server backed data source from per-area CRUD sources that all share a single
 * Store and serializer. Some sources also receive a vault from the given container. Each source is
 * registered through AddSource, both as a typed property and as a table declarant. InitDatabase
 * and RemoveAllTables then walk those declarants in registration order to create or wipe tables.
 * Seeding goes through the user and environment configuration sources. Archiving is delegated to
 * an Archiver over the execution and flow server object sources, and migration hands this instance
 * to DataSourceMigrator.
 */
using System.Collections.Generic;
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
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Json;
using DC=ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud
{
	public class CrudSqlServerDataSource : IExtendedServerDataSource
	{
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
		/// Filled in the constructor's order, which fixes the order in which Initialize and WipeOut
		/// run.
		/// </summary>
		private readonly List<ITableDeclarant> _tableDeclarants = new List<ITableDeclarant>();

		private readonly INcLogger _ncLogger;
		/// <summary>
		/// Built last in the constructor from archiveSettings; its IsArchiving flag is what
		/// IsArchiving reports.
		/// </summary>
		private readonly Archiver _archiver;

		public CrudSqlServerDataSource(INcLogger ncLogger, string connectionString, VaultContainer allVaults, ForArchive archiveSettings)
		{
			_ncLogger = ncLogger;

			// One encryption service instance, handed only to the user source below.
			var encryptionService = new ConnectorPasswordEncryptionService();
			var crudStoreSerializer = new CrudStoreSerializer(new JsonDotNetSerializer());
			// The single Store shared by every source; each Connect on it yields a new Connection
			// over the same table maps.
			var store = new Store(connectionString);

			// Each line creates a concrete source, registers it for table setup and stores it
			// under its interface.
			AdSyncSource = AddSource<IAdSyncSource, CrudAdSyncSource>(new CrudAdSyncSource(store));
			ApplicationPackageSource = AddSource<IApplicationPackageSource, CrudApplicationPackageSource>(new CrudApplicationPackageSource(store, crudStoreSerializer));
			ConnectorSource = AddSource<IConnectorSource, CrudConnectorSource>(new CrudConnectorSource(store, crudStoreSerializer));
			DeviceSource = AddSource<IDeviceSource, CrudDeviceSource>(new CrudDeviceSource(store));
			EnvironmentConfigurationSource = AddSource<IEnvironmentConfigurationSource, CrudEnvironmentConfigurationSource>(new CrudEnvironmentConfigurationSource(store, crudStoreSerializer, allVaults.LogoVault));
			EventSource = AddSource<IEventSource, CrudEventSource>(new CrudEventSource(store));
			ExecutionSource = AddSource<IExecutionSource, CrudExecutionSource>(new CrudExecutionSource(store, null, crudStoreSerializer, allVaults.ExecutionSourceVault));
			ExternalProvidersSource = AddSource<IExternalProviderSource, CrudExternalProviderSource>(new CrudExternalProviderSource(store));
			FlowServerObjectSource = AddSource<IFlowServerObjectSource, CrudFlowServerObjectSource>(new CrudFlowServerObjectSource(store, null, crudStoreSerializer, allVaults.FlowServerVault));
			HelpRequestSource = AddSource<IHelpRequestSource, CrudHelpRequestSource>(new CrudHelpRequestSource(store));
			MenuConfigurationSource = AddSource<IMenuConfigurationSource, CrudMenuConfigurationSource>(new CrudMenuConfigurationSource(store, crudStoreSerializer));
			MigrationSource = AddSource<IMigrationSource, CrudMigrationSource>(new CrudMigrationSource(store));
			MonitoredApplicationSource = AddSource<IMonitoredApplicationSource, CrudMonitoredApplicationSource>(new CrudMonitoredApplicationSource(store));
			OpenIdConfigurationSource = AddSource<IOpenIdConfigurationSource, CrudOpenIdConfigurationSource>(new CrudOpenIdConfigurationSource(store));
			ProcessSource = AddSource<IProcessSource, CrudProcessSource>(new CrudProcessSource(store));
			SessionSource = AddSource<ISessionSource, CrudSessionSource>(new CrudSessionSource(store));
			UserSource = AddSource<IUserSource, CrudUserSource>(new CrudUserSource(store, encryptionService));
			TaskCounterSource = AddSource<ITaskCounterSource, CrudTaskCounterSource>(new CrudTaskCounterSource(store));
			WorkflowSource = AddSource<IWorkflowSource, CrudWorkflowSource>(new CrudWorkflowSource(store, crudStoreSerializer, allVaults.WorkflowSourceVault));

			// Created after all sources, so Archive can use any of the source properties.
			_archiver = new Archiver(archiveSettings);
		}

		/// <summary>
		/// Adds the source to the declarant list, then converts it with 'as'. If T2 does not
		/// implement T, the property receives null while the source stays registered for Initialize
		/// and WipeOut.
		/// </summary>
		private T AddSource<T, T2>(T2 sourceToBe) where T : class where T2 : ITableDeclarant
		{
			_tableDeclarants.Add(sourceToBe);
			return sourceToBe as T;
		}

		public void InitDatabase()
		{
			// List.ForEach stops at the first declarant whose Initialize throws, leaving later
			// tables uninitialized.
			_tableDeclarants.ForEach(itm => itm.Initialize());
		}
		
		public void SeedDatabase(DC::Administration.SharedUserProfile admin, DC::Administration.SharedLanguage language)
		{
			// The shared profile is converted into a server user before it is handed to the user
			// source.
			UserSource.StoreOrUpdateUser(ElbeRix.Flow.Server.DC.ServerUser.FromSharedUserProfile(admin));
			EnvironmentConfigurationSource.SaveLanguage(language);
		}

		public void RemoveAllTables()
		{
			// Same order as InitDatabase; an exception from one WipeOut leaves the remaining
			// tables untouched.
			_tableDeclarants.ForEach(itm => itm.WipeOut());
		}

		public void Archive()
		{
			// Only these two sources are given to the archiver.
			_archiver.Archive(ExecutionSource, FlowServerObjectSource);
		}

		public bool IsArchiving()
		{
			return _archiver.IsArchiving;
		}

		public void MigrateDataSourceToLatestVersion()
		{
			// Passes this instance so the migrator can reach every source property.
			DataSourceMigrator.MigrateDataSourceToLatestVersion(this, _ncLogger);
		}

		/// <summary>
		/// Has no effect for this data source.
		/// </summary>
		public void Reset()
		{
		}
	}
}
