/*
 * Builds NHibernate configurations for three databases: a local SQLite portal file, the Flow
 * server's SQL Server database under connection string "flow", and the portal's SQL Server
 * database under "portal". The SQLite builder prepares the file on disk before it configures
 * NHibernate with the same connection string and the Microsoft.Data.Sqlite driver. The SQL Server
 * portal builder takes the same core mappings plus every mapping found in plug-in assemblies. The
 * two portal builders use SysCache with the query cache, while the Flow builder sets no cache.
 * Each call returns a new Configuration, and nothing is kept between calls.
 */
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate.Cfg;
using NHibernate.Caches.SysCache;
using ElbeRix.Portal.DAL.Mappings.Portal;
using System;
using Microsoft.Data.Sqlite;
using ElbeRix.Portal.DAL.Mappings.Flow;
using System.Linq;
using System.IO;
using System.Reflection;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
    /// <summary>
    /// Only static methods and no fields, so the builders can be called in any order and as often
    /// as needed.
    /// </summary>
    public class NHibernateConfigurator
    {
        /// <summary>
        /// Unlike the other two builders, this one touches the disk on every call: it may create a
        /// folder and opens a connection before any session factory exists.
        /// </summary>
        public static Configuration BuildPortalConfiguration()
        {
            // SQLite does not create missing folders, so the database folder must exist before the
            // first connection opens the file.
            if(!Directory.Exists(Paths.PortalDatabaseFolder))
            {
                Directory.CreateDirectory(Paths.PortalDatabaseFolder);
            }

            var databaseConnection = new SqliteConnectionStringBuilder();
            databaseConnection.DataSource = Paths.PortalDatabasePath;
            // Write-ahead logging lets readers keep reading while one writer commits, which suits
            // concurrent web requests sharing one file. The database file keeps the mode once set.
            using (var connection = new SqliteConnection(databaseConnection.ConnectionString))
            {
                // Opening with the builder's default mode creates the database file if it does not
                // exist yet, so a fresh install also gets WAL mode.
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA journal_mode=WAL";
                    command.ExecuteNonQuery();
                }
            }

            // Both configurations must list the same core mappings; an entity missing here has no
            // mapping in the local file database.
            return Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.ConnectionString(databaseConnection.ConnectionString).Driver<MicrosoftDataSqliteDriver>().Raw("hbm2ddl.keywords", "none"))
                .Mappings(m =>
                    m.FluentMappings
                        .Add<CommandMapping>()
						.Add<PortletCommandMapping>()
                        .Add<PluginMapping>()
                        .Add<PortalMapping>()
                        .Add<PortalPropertyMapping>()
                        .Add<PortletContainerMapping>()
                        .Add<PortletMapping>()
                        .Add<PortletPropertyMapping>()
                        .Add<SectionMapping>()
                        .Add<PortletSenderMapping>()
                        .Add<TabMapping>()
						.Add<FlowGroupTabMapping>()
						.Add<FlowGroupRoleMapping>()
						.Add<QueryMapping>()
						.Add<WorkflowMapping>()
                        .Add<LovMapping>()
						.Add<GlobalVariableMapping>()
						.Add<TranslationMapping>()
						.Add<TranslationValueMapping>())
                .Cache(c => c.ProviderClass<SysCacheProvider>().UseQueryCache())
                .BuildConfiguration();
        }

        /// <summary>
        /// The Flow server's own database (users, roles, environments, connectors), read through the
        /// connection string "flow".
        /// </summary>
        public static Configuration BuildFlowConfiguration()
        {
            // No cache provider is set, so neither second-level nor query caching applies to the
            // Flow entities.
            return Fluently.Configure()
                .Database(MsSqlConfiguration.MsSql2008.ConnectionString(c => c.FromConnectionStringWithKey("flow")))
                .Mappings(m => m.FluentMappings
                    .Add<ConnectorMapping>()
                    .Add<EnvironmentConnectorSettingsMapping>()
                    .Add<EnvironmentConnectorsMapping>()
                    .Add<EnvironmentMapping>()
                    .Add<LanguageMapping>()
                    .Add<RoleMapping>()
                    .Add<RootRoleMapping>()
                    .Add<SessionPasswordsMapping>()
                    .Add<TypeConnectorMapping>()
                    .Add<UserMapping>()
                    .Add<UserRoleMapping>())
                .BuildConfiguration();
        }

        /// <summary>
        /// The portal's tables on SQL Server, read through the connection string "portal". It takes
        /// the core mappings of BuildPortalConfiguration plus those of plug-in assemblies, whose
        /// list comes from the web application's BuildManager.
        /// </summary>
        public static Configuration BuildPortalSqlServerConfiguration()
        {
            return Fluently.Configure()
                .Database(MsSqlConfiguration.MsSql2008.ConnectionString(c => c.FromConnectionStringWithKey("portal")))
                .Mappings(m =>
                {
                    // The core mappings go in first; the plug-in loop below adds to this same
                    // FluentMappings collection.
                    m.FluentMappings
                        .Add<CommandMapping>()
						.Add<PortletCommandMapping>()
						.Add<PluginMapping>()
                        .Add<PortalMapping>()
                        .Add<PortalPropertyMapping>()
                        .Add<PortletContainerMapping>()
                        .Add<PortletMapping>()
                        .Add<PortletPropertyMapping>()
                        .Add<SectionMapping>()
                        .Add<PortletSenderMapping>()
                        .Add<TabMapping>()
						.Add<FlowGroupTabMapping>()
						.Add<FlowGroupRoleMapping>()
						.Add<QueryMapping>()
						.Add<WorkflowMapping>()
                        .Add<LovMapping>()
						.Add<GlobalVariableMapping>()
						.Add<TranslationMapping>()
						.Add<TranslationValueMapping>();

                    // Plugin assemblies are found by name prefix among the web application's
                    // referenced assemblies, so their mappings join only the server database
                    // configuration.
                    var assemblies = System.Web.Compilation.BuildManager.GetReferencedAssemblies()
                        .Cast<Assembly>()
                        .Where(x => x.FullName.StartsWith("ElbeRix.Portal.PortletPlugin"))
                        .ToArray();

                    // The prefix test is case-sensitive: "ElbeRix.Portal.PortletPlugin.Chart, ..."
                    // matches, "Elberix.Portal.PortletPlugin..." does not. With no match the loop
                    // does nothing and only the core mappings remain.
                    foreach (var assembly in assemblies)
                    {
                        // Every fluent mapping class in the plug-in assembly joins the
                        // configuration, so a plug-in needs no entry in the list above.
                        m.FluentMappings.AddFromAssembly(assembly);
                    }
                })
                .Cache(c => c.ProviderClass<SysCacheProvider>().UseQueryCache())
                .BuildConfiguration();
        }
    }
}
