/*
 * Sets up and runs a connector service's host with its database and a seeded admin account. The
 * start methods build the host through CreateHostBuilder, open a DI scope, choose a DbContext type
 * from configuration, create or migrate its schema, and add an "admin" Identity user if there
 * isn't one. Only then do they run the host. Errors during this setup are logged and the host
 * still starts. The initial admin password is built with the cryptographic random number
 * generator.
 */
using System;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Engine;

namespace Elberix.Connector.Service.Core
{
    public class Infrastructure
    {
        public static void StartConnectorService<TStartup, TDb, TDbSqlite>(string[] args, Action<HostBuilderContext, IConfigurationBuilder> configureAppConfiguration = null, Action<IWebHostBuilder> configureWebHostDefaults = null, Action<IHost> connectorSpecificConfigureHost = null) where TStartup : class where TDb : Microsoft.EntityFrameworkCore.DbContext where TDbSqlite : TDb
        {
            // The three-type form passes TDbSqlite again as the Postgres type, so a "postgres"
            // DbKind resolves the SQLite context type.
            StartConnectorService<TStartup, TDb, TDbSqlite, TDbSqlite>(args, configureAppConfiguration, configureWebHostDefaults, connectorSpecificConfigureHost);
        }
        
        public static void StartConnectorService<TStartup, TDb, TDbSqlite, TDbPostgres>(string[] args, Action<HostBuilderContext, IConfigurationBuilder> configureAppConfiguration = null, Action<IWebHostBuilder> configureWebHostDefaults = null, Action<IHost> connectorSpecificConfigureHost = null) where TStartup : class where TDb : Microsoft.EntityFrameworkCore.DbContext where TDbSqlite : Microsoft.EntityFrameworkCore.DbContext where TDbPostgres : Microsoft.EntityFrameworkCore.DbContext
        {
            
            var host = CreateHostBuilder<TStartup>(args, configureAppConfiguration, configureWebHostDefaults).Build();

            using (var scope = host.Services.CreateScope())
            {
                var services = scope.ServiceProvider;
                try
                {
                    var configuration = services.GetService<IConfiguration>();
                    // SqlServer maps to TDb, Postgres to TDbPostgres, and every other result of
                    // GetDatabaseType, including Sqlite, to TDbSqlite.
                    var context = GetDatabaseType(configuration) switch
                    {
                        DatabaseType.SqlServer => (Microsoft.EntityFrameworkCore.DbContext)services.GetService<TDb>(),
                        DatabaseType.Postgres => (Microsoft.EntityFrameworkCore.DbContext)services.GetService<TDbPostgres>(),
                        _ => (Microsoft.EntityFrameworkCore.DbContext)services.GetService<TDbSqlite>()
                    };
                    // Migrations run only when the value is "true" in any casing, so "TRUE"
                    // migrates. A value such as "yes", or no setting at all, falls back to
                    // EnsureCreated.
                    if (configuration["EnableDbMigrations"] != null && configuration["EnableDbMigrations"].Equals("true", StringComparison.OrdinalIgnoreCase))
                        context.Database.Migrate();
                    else
                        context.Database.EnsureCreated();
                    // This runs after the schema step because the Identity tables must exist
                    // before the admin user can be looked up or stored.
                    CreateAdminUserIfNotExisting(services);
                }
                catch (Exception ex)
                {
                    // The catch covers both the schema step and the admin seeding. A failure there
                    // is logged, and execution still reaches the hook and host.Run.
                    var logger = services.GetRequiredService<ILogger<Infrastructure>>();
                    logger.LogError(ex, "An error occurred creating the DB.");
                }
            }

            // The connector hook sees a built host whose database setup has already been
            // attempted. Run then blocks until the host shuts down.
            connectorSpecificConfigureHost?.Invoke(host);
            host.Run();
        }
        
        public static IHostBuilder CreateHostBuilder<TStartup>(string[] args, Action<HostBuilderContext, IConfigurationBuilder> configureAppConfiguration = null, Action<IWebHostBuilder> configureWebHostDefaults = null) where TStartup : class
        {
            // Configuration sources added later override earlier ones. The order is
            // appsettings.xml (required), the environment-specific XML, the caller's sources,
            // environment variables, the command line, and in Development the user secrets, which
            // win last.
            return Host.CreateDefaultBuilder(args)
                .UseWindowsService()
                .ConfigureAppConfiguration((context, builder) =>
                {
                    builder.AddXmlFile("appsettings.xml", optional:false, reloadOnChange:true);
                    builder.AddXmlFile($"appsettings.{context.HostingEnvironment.EnvironmentName}.xml", optional:true);

                    configureAppConfiguration?.Invoke(context, builder);

                    builder
                        .AddEnvironmentVariables()
                        .AddCommandLine(args);

                    if (context.HostingEnvironment.IsDevelopment())
                        builder.AddUserSecrets<TStartup>(true, true);
                })
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.UseStartup<TStartup>();
                    // The caller's hook runs before the hosting startup setting is read, so any
                    // assemblies it registers are kept and this one is appended to them.
                    configureWebHostDefaults?.Invoke(webBuilder);
                    var assemblies = webBuilder.GetSetting("hostingStartupAssemblies");
                    // Appends this assembly to existing hosting startup assemblies, e.g. "A"
                    // becomes "A;Elberix.Connector.Service.Core", and an empty setting becomes
                    // just the name.
                    webBuilder.UseSetting("hostingStartupAssemblies", assemblies + (!string.IsNullOrWhiteSpace(assemblies) ? ";" : "") + "Elberix.Connector.Service.Core");
                    // A connector service's own hosting startups (its OData actions) come from its startup's assembly.
                    if (typeof(TStartup).Assembly != typeof(Infrastructure).Assembly)
                        webBuilder.UseSetting("hostingStartupAssemblies", webBuilder.GetSetting("hostingStartupAssemblies") + ";" + typeof(TStartup).Assembly.GetName().Name);
                });
        }
        
        /// <summary>
        /// This simpler form takes a single context type, always uses EnsureCreated, and offers
        /// neither a web host hook nor a post-build host hook.
        /// </summary>
        public static void StartConnectorService<TStartup, TDb>(string[] args, Action<HostBuilderContext, IConfigurationBuilder> configureAppConfiguration = null) where TStartup : class where TDb : Microsoft.EntityFrameworkCore.DbContext
        {
            var host = CreateHostBuilder<TStartup>(args, configureAppConfiguration).Build();

            using (var scope = host.Services.CreateScope())
            {
                var services = scope.ServiceProvider;
                try
                {
                    var context = services.GetService<TDb>();
                    context.Database.EnsureCreated();
                    
                    CreateAdminUserIfNotExisting(services);
                }
                catch (Exception ex)
                {
                    var logger = services.GetRequiredService<ILogger<Infrastructure>>();
                    logger.LogError(ex, "An error occurred creating the DB.");
                }
            }
            
            host.Run();
        }

        /// <summary>
        /// The named key is read first. If it is missing, the fallback key is tried once with no
        /// further fallback. If both are missing the result is Sqlite. With the defaults both names
        /// are "DbKind", so a missing DbKind yields Sqlite.
        /// </summary>
        public static DatabaseType GetDatabaseType(IConfiguration configuration, string section = "DbKind", string fallback = "DbKind")
        {
            if (configuration[section] == null)
            {
                return fallback == null ? DatabaseType.Sqlite : GetDatabaseType(configuration, fallback, null);
            }

            // The match ignores case, so "Postgres" gives Postgres. Unknown values such as "mysql"
            // give Sqlite.
            return configuration[section].ToLowerInvariant() switch
            {
                "sqlite" => DatabaseType.Sqlite,
                "sqlserver" => DatabaseType.SqlServer,
                "postgres" => DatabaseType.Postgres,
                _ => DatabaseType.Sqlite
            };
        }

        private static void CreateAdminUserIfNotExisting(IServiceProvider services)
        {
            // The Identity calls are awaited synchronously with Result and Wait, because this runs
            // from the synchronous startup path.
            var userManager = services.GetRequiredService<UserManager<IdentityUser>>();

            var adminUser = userManager.FindByNameAsync("admin").Result;
            // An existing "admin" user is left unchanged, password and claims included, so
            // restarts don't reset it.
            if (adminUser == null)
            {
                adminUser = new IdentityUser("admin")
                {
                    LockoutEnabled = false
                };

                var initialPassword = CreateInitialPassword();
                userManager.CreateAsync(adminUser, initialPassword).Wait();
                // The IsAdmin claim with value "true" is added only when the user is created here.
                userManager.AddClaimAsync(adminUser, new Claim("IsAdmin", "true")).Wait();

                var logger = services.GetRequiredService<ILogger<Infrastructure>>();
                // The generated password appears only in this warning log entry, so the log is the
                // sole place to read it.
                logger.LogWarning("Created user 'admin' with initial password {Password}. Change it after the first login.", initialPassword);
            }
        }

        /// <summary>
        /// This builds a 20-character password. Positions 0 to 3 take one uppercase letter, one
        /// lowercase letter, one digit and one symbol, and the remaining 16 come from all 67
        /// characters (24 + 25 + 8 + 10). The letter and digit sets leave out I, O, l, 0 and 1.
        /// </summary>
        private static string CreateInitialPassword()
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            const string lower = "abcdefghijkmnopqrstuvwxyz";
            const string digits = "23456789";
            const string symbols = "!@#$%*-_+=";
            const string all = upper + lower + digits + symbols;

            var chars = new char[20];
            chars[0] = upper[RandomNumberGenerator.GetInt32(upper.Length)];
            chars[1] = lower[RandomNumberGenerator.GetInt32(lower.Length)];
            chars[2] = digits[RandomNumberGenerator.GetInt32(digits.Length)];
            chars[3] = symbols[RandomNumberGenerator.GetInt32(symbols.Length)];
            for (var i = 4; i < chars.Length; i++)
                chars[i] = all[RandomNumberGenerator.GetInt32(all.Length)];

            // Without the shuffle the first four characters would always follow the order upper,
            // lower, digit, symbol.
            RandomNumberGenerator.Shuffle(chars.AsSpan());
            return new string(chars);
        }
    }
}
