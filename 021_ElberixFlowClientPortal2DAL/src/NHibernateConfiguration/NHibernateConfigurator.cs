/*
 * Builds the NHibernate configuration for a SQLite database file under the configured portal data
 * path, registering the entity mappings and an in-memory second-level and query cache.
 * PortalSessionFactory turns the result into a session factory once, so these settings apply to
 * every session.
 */
namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

using FluentNHibernate.Cfg.Db;
using FluentNHibernate.Cfg;
using Microsoft.Extensions.Configuration;
using Mappings;
using NHibernate;
using NHibernate.Caches.CoreMemoryCache;
using Microsoft.Data.Sqlite;
using System.IO;
using Configuration = NHibernate.Cfg.Configuration;

public class NHibernateConfigurator
{
    private readonly IConfiguration configuration;

    public NHibernateConfigurator(IConfiguration configuration)
    {
        this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
    }
    public Configuration BuildPortalConfiguration()
    {
        // PortalDataPath must be set, because Path.Combine throws ArgumentNullException for a null
        // part; for example, "/data" gives "/data/Database".
        var folderPath = Path.Combine(configuration["PortalDataPath"], "Database");

        // SQLite creates the database file on first connection but not its folder, so the folder
        // must exist first.
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        var connectionSettings = new SqliteConnectionStringBuilder
        {
            DataSource = Path.Combine(folderPath, "NGPortal.db")
        };

        // Setting hbm2ddl.keywords to none turns off reserved-word handling, so NHibernate does
        // not read database metadata for keywords when building the factory. An entity whose
        // mapping is not added here cannot be saved or queried by the repositories. Entities
        // mapped with Cache.ReadWrite use the memory cache, and the query cache serves only
        // queries marked cacheable.
        return Fluently.Configure()
            .Database(SQLiteConfiguration.Standard.ConnectionString(connectionSettings.ConnectionString).Driver<MicrosoftDataSqliteDriver>().Raw("hbm2ddl.keywords", "none"))
            .Mappings(m => 
                m.FluentMappings
                    .Add<MigrationMapping>()
                    .Add<PortalPropertyMapping>()
                    .Add<FlowRoleToNavigationItemMapping>()
                    .Add<NavigationItemMapping>()
                    .Add<PortletContainerMapping>()
                    .Add<PortletMapping>()
                    .Add<LovBaseMapping>()
                    .Add<LovMapping>()
                    .Add<UserOnBoardingStepMapping>()
                    .Add<TranslationMapping>()
                    .Add<TranslationValueMapping>()
                    .Add<ThemeMapping>())
            .Cache(c =>
                c.ProviderClass<CoreMemoryCacheProvider>()
                .UseQueryCache()
                .UseSecondLevelCache())
            .BuildConfiguration();
    }
}
