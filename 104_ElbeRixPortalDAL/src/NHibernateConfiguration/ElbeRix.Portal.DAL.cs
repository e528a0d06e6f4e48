using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate.Cfg;
using NHibernate.Caches.SysCache;
using ElbeRix.Portal.DAL.Mappings.Portal;
using System;
using System.Data.SQLite;
using System.Linq;
using System.IO;
using System.Reflection;

namespace ElbeRix.Portal.DAL.NHibernateConfiguration
{
    public class NHibernateConfigurator
    {
        public static Configuration BuildPortalConfiguration()
        {
            // SQLite does not create missing folders, so the database folder must exist before the
            // first connection opens the file.
            if(!Directory.Exists(Paths.PortalDatabaseFolder))
            {
                Directory.CreateDirectory(Paths.PortalDatabaseFolder);
            }

            var databaseConnection = new SQLiteConnectionStringBuilder();
            // Write-ahead logging lets readers keep reading while one writer commits, which suits
            // concurrent web requests sharing one file.
            databaseConnection.JournalMode = SQLiteJournalModeEnum.Wal; //WAL = Write-Ahead Logging
            databaseConnection.DataSource = Paths.PortalDatabasePath;

            // Both configurations must list the same core mappings; an entity missing here has no
            // mapping in the local file database.
            return Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.ConnectionString(databaseConnection.ConnectionString))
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
						.Add<QueryMapping>()
						.Add<WorkflowMapping>()
                        .Add<LovMapping>()
						.Add<GlobalVariableMapping>()
						.Add<TranslationMapping>()
						.Add<TranslationValueMapping>())
                .Cache(c => c.ProviderClass<SysCacheProvider>().UseQueryCache())
                .BuildConfiguration();
        }

        public static Configuration BuildPortalSqlServerConfiguration()
        {
            return Fluently.Configure()
                .Database(MsSqlConfiguration.MsSql2008.ConnectionString(c => c.FromConnectionStringWithKey("portal")))
                .Mappings(m =>
                {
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

                    foreach (var assembly in assemblies)
                    {
                        m.FluentMappings.AddFromAssembly(assembly);
                    }
                })
                .Cache(c => c.ProviderClass<SysCacheProvider>().UseQueryCache())
                .BuildConfiguration();
        }
    }
}
