/*
 * Lets Entity Framework Core design-time tools, such as migrations, build each connector context
 * without running the host. Each factory reads appsettings.xml from the application base
 * directory, then user secrets, then environment variables, and later sources override earlier
 * ones. It passes options with a provider already set, so the context's OnConfiguring fallback is
 * skipped.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;
using System;

namespace Elberix.Connector.Database.Db2.DbContext
{
    public class DbContextFactory : IDesignTimeDbContextFactory<DatabaseConnectorDbContext>
    {
        public DatabaseConnectorDbContext CreateDbContext(string[] args)
        {
            // AddXmlFile is not marked optional here, so a missing appsettings.xml throws before
            // any context is built.
            var configuration = new ConfigurationBuilder()
                .SetBasePath(System.AppDomain.CurrentDomain.BaseDirectory)
                .AddXmlFile("appsettings.xml")
                .AddUserSecrets<Startup>()
                .AddEnvironmentVariables()
                .Build();

            var connectionString = configuration.GetConnectionString("LocalDb");

            var builder = new DbContextOptionsBuilder<DatabaseConnectorDbContext>();
            builder.UseSqlServer(connectionString);

            // The ephemeral provider keeps its keys in memory only, so nothing it protects can be
            // read back by another process.
            return new DatabaseConnectorDbContext(configuration, new ConnectorServiceInformation()
            { 
                Species = "db2",
                Id = Guid.Empty
            }, new EphemeralDataProtectionProvider(), builder.Options);
        }
    }

    public class SqliteDbContextFactory : IDesignTimeDbContextFactory<DatabaseConnectorSqliteDbContext>
    {
        public DatabaseConnectorSqliteDbContext CreateDbContext(string[] args)
        {
            // User secrets are looked up through the assembly of the type argument, which here is
            // the same project assembly that Startup belongs to.
            var configuration = new ConfigurationBuilder()
                .SetBasePath(System.AppDomain.CurrentDomain.BaseDirectory)
                .AddXmlFile("appsettings.xml")
                .AddUserSecrets<DatabaseConnectorSqliteDbContext>()
                .AddEnvironmentVariables()
                .Build();

            // Unlike OnConfiguring in the SQLite context, no connector.db fallback is applied to
            // this result.
            var connectionString = ConnectorDbContextBase.GetRootedSqliteConnectionString(configuration.GetConnectionString("LocalDb"));

            var builder = new DbContextOptionsBuilder<DatabaseConnectorSqliteDbContext>();
            builder.UseSqlite(connectionString);

            return new DatabaseConnectorSqliteDbContext(configuration, new ConnectorServiceInformation() 
            { 
                Species = "db2",
                Id = Guid.Empty
            }, new EphemeralDataProtectionProvider(), builder.Options);
        }
    }
}
