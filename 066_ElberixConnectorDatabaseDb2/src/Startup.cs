/*
 * Wires the Db2 connector into the shared connector host and migrates legacy task configurations.
 * ConfigureServices picks the SQL Server or SQLite context from the configured database type and
 * registers a configuration repository bound to that same context, wrapped in a tracing decorator.
 * It then adds migration, validation and execution services, plus navigation when the UI is on.
 * TaskMigrationService parses an old XML task definition into a Db2 query or script command and
 * turns that command into a migrated task, reporting any failure in the result instead of
 * throwing.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Db2.Areas.Configuration.Services;
using Elberix.Connector.Database.Db2.Areas.Execution;
using Elberix.Connector.Database.Db2.DbContext;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Migration.Model;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Service.Core.Shared;
using Elberix.Connector.Service.Core.Startup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Elberix.Connector.Database.Db2
{
    public class Startup : Elberix.Connector.Service.Core.Startup.StartupBase<Db2DatabaseConnectorConfiguration>
    {
        public Startup(IWebHostEnvironment env, IConfiguration configuration)
            : base(env, configuration)
        { }

        public void ConfigureServices(IServiceCollection services)
        {
            // Any database type other than SqlServer takes the SQLite branch. Each branch uses one
            // context type for both the base setup and the repository's generic argument.
            if (CurrentDatabaseType == DatabaseType.SqlServer)
            {
                ConfigureServicesBase<DatabaseConnectorDbContext>(services, Configuration);
                services.AddSingleton<IConfigurationRepository<Db2DatabaseConnectorConfiguration>,
                    ConfigurationRepository<Db2DatabaseConnectorConfiguration, Db2DatabaseConnectorConfigurationDb, DatabaseConnectorDbContext>>();
                // Decorate wraps the registration made just above, so it has to come after it.
                // Resolving the interface then yields the tracing decorator around the repository.
                services.Decorate<IConfigurationRepository<Db2DatabaseConnectorConfiguration>, ConfigurationRepositoryTracingDecorator<Db2DatabaseConnectorConfiguration>>();
            }
            else
            {
                ConfigureServicesBase<DatabaseConnectorSqliteDbContext>(services, Configuration);
                services.AddSingleton<IConfigurationRepository<Db2DatabaseConnectorConfiguration>,
                    ConfigurationRepository<Db2DatabaseConnectorConfiguration, Db2DatabaseConnectorConfigurationDb, DatabaseConnectorSqliteDbContext>>();
                services.Decorate<IConfigurationRepository<Db2DatabaseConnectorConfiguration>, ConfigurationRepositoryTracingDecorator<Db2DatabaseConnectorConfiguration>>();
            }

            services.AddSingleton<IMigrationService<Db2DatabaseConnectorConfiguration>, TaskMigrationService>();
            services.AddSingleton<IKnownTypeRepository, KnownTypeRepository>();
            services.AddSingleton<IConfigurationValidationService<Db2DatabaseConnectorConfiguration>, ConfigurationValidationService>();

            services.AddWorkerManager<IExecutionService, DatabaseExecutionService, ExecutionServiceCheck>();

            // Add services only relevant when having UI enabled
            if ((UIEnabled ?? false) == true)
            {
                services.AddSingleton<INavigationItemService, Elberix.Connector.Database.Db2.Pages.NavigationItemService>();
            }
        }

        /// <summary>
        /// ASP.NET Core resolves the extra parameters from the service container when it calls
        /// Configure, and all setup is handed to the base class.
        /// </summary>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, UserManager<IdentityUser> userManager,
            IConnectorServiceInformation connectorServiceInformation)
        {
            ConfigureBase(app, env, userManager, connectorServiceInformation);
        }

        protected override IEnumerable<Type> GetKnownTypes()
        {
            yield return null;
        }
    }

    public class KnownTypeRepository : IKnownTypeRepository
    {
        public IEnumerable<Type> KnownTypes { get; }
    }

    public class TaskMigrationService : IMigrationService<Db2DatabaseConnectorConfiguration>
    {
        protected readonly Microsoft.Extensions.Logging.ILogger<TaskMigrationService> Logger;

        public TaskMigrationService(Microsoft.Extensions.Logging.ILogger<TaskMigrationService> logger)
        {
            Logger = logger;
        }

        /// <summary>
        /// Every oldVersion value, including null, blank and "legacy", is handled by
        /// UpgradeFromLegacy.
        /// </summary>
        public async Task<MigrateTaskResults> UpgradeTask(string oldConfig,
            Db2DatabaseConnectorConfiguration connectorConfiguration, string oldVersion, string byUser,
            IRequestContext requestContext, System.Threading.CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(oldVersion) || oldVersion == "legacy")
            {
                return await UpgradeFromLegacy(oldConfig, connectorConfiguration, byUser, requestContext, cancellationToken);
            }

            return await UpgradeFromLegacy(oldConfig, connectorConfiguration, byUser, requestContext, cancellationToken);
        }
        /// <summary>
        /// Any exception while parsing or building the command is caught and returned as a result
        /// with MigrationFailed set and the exception's message. Callers therefore see failures in
        /// the result rather than as thrown errors.
        /// </summary>
        private async Task<MigrateTaskResults> UpgradeFromLegacy(string oldConfig,
            Db2DatabaseConnectorConfiguration connectorConfiguration, string byUser,
            IRequestContext requestContext, System.Threading.CancellationToken cancellationToken)
        {
            Logger.LogInformation(requestContext, $"Upgrade of connector task config by '{byUser}'");

            try
            {
                // XElement.Parse throws on malformed or null input, and that exception lands in
                // the catch block below.
                var xml = System.Xml.Linq.XElement.Parse(oldConfig);
                System.Xml.Linq.XElement commandElement = System.Xml.Linq.XElement.Parse(oldConfig);
                System.Xml.Linq.XNamespace ns = "http://elberix.se/connector/database/1.0";
                // The code child must carry the namespace declared above. A code element without
                // it is not found, and the migration fails.
                var codeValueElement = commandElement.Element(ns + "code");
                if (codeValueElement == null)
                {
                    throw new ArgumentException("Missing 'code' element in configuration", nameof(commandElement));
                }

                Elberix.Connector.Database.Shared.Query.ICommand command;
                // This host instance is shared by the query, single-record and script commands;
                // the single-value query does not take one.
                MigrationUIHost uiHost = new MigrationUIHost();

                Logger.LogInformation(requestContext, $"Migrating database command '{xml.Name.LocalName}'");
                // The command type comes only from the root element's local name, so its namespace
                // is ignored. For example, a root named query becomes a MultipleRecordsQuery over
                // the code text.
                switch (xml.Name.LocalName)
                {
                    case "query":
                        command = new Database.Shared.Query.MultipleRecordsQuery(codeValueElement.Value, Database.Shared.DatabaseLanguage.DB2, uiHost);
                        break;
                    case "singleValueQuery":
                        // A missing defaultValue attribute passes null as the default.
                        var defaultValueAttribute = xml.Attributes("defaultValue").FirstOrDefault();
                        command = new Database.Shared.Query.SingleValueQuery(codeValueElement.Value, Database.Shared.DatabaseLanguage.DB2, defaultValueAttribute?.Value);
                        break;
                    case "singleRecordQuery":
                        command =new Database.Shared.Query.SingleRecordQuery(codeValueElement.Value, Database.Shared.DatabaseLanguage.DB2, uiHost);
                        break;
                    case "script":
                        // The iterator attribute is optional and becomes null when absent.
                        var iteratorAttribute = xml.Attributes("iterator").FirstOrDefault();
                        command = new Database.Shared.Script(codeValueElement.Value, Database.Shared.DatabaseLanguage.DB2, uiHost, 
                            iteratorAttribute?.Value);
                        break;
                    default:
                        // Unrecognised root names throw here and are reported below as a failed
                        // migration.
                        throw new Exception($"Unknown database command '{xml.Name.LocalName}'");
                }

                // Required variables are resolved against an empty workflow variable collection,
                // and each path is joined with dots, so a path of order and id becomes order.id.
                // No issues are reported, and the command text is the only search basis.
                return new MigrateTaskResults()
                {
                    
                    Results = new Elberix.Connector.Shared.Misc.Model.MigratedTask()
                    {
                        TaskConfig = command.ToTaskConfiguration(),
                        IsReversible = command.IsReversible,
                        VariableMappings = command.GetRequiredVariables(new Elberix.Connector.Shared.DesignTime.Model.WorkflowVariableCollection(new List<Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable>())).Select(s => string.Join(".", s.Path)).ToArray(),
                        Issues = new Elberix.Connector.Shared.DesignTime.Model.ValidationIssue[0],
                        SearchBasis = new string[] { command.CommandText },
                        OutputVariable = command.GetOutputVariable()
                    },
                };
            }
            catch (Exception ex)
            {
                // The exception object is not passed to the logger, so its message reaches the
                // caller only through ErrorMessage.
                Logger.LogError(requestContext, "Failed to migrate legacy task");
                return new MigrateTaskResults()
                {
                    MigrationFailed = true,
                    ErrorMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// Minimal IUIHost handed to migrated commands. It treats every variable name as valid,
        /// whether or not empty is allowed, and treats no keyword as reserved.
        /// </summary>
        private class MigrationUIHost : Elberix.Connector.Shared.DesignTime.IUIHost
        {
            public bool IsValidVariableName(string variableName, bool allowEmpty)
            {
                return true;
            }
            public bool IsReservedKeyword(string keyword)
            {
                return false;
            }
        }
    }
}
