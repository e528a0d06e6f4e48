/*
 * SQLite variant of the AD connector context. It reuses the parent's entity sets, model and
 * configuration field, and only replaces how unconfigured options are filled in.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.AD.DbContext
{
    public class ADConnectorSqliteDbContext : ADConnectorDbContext
    {
        public ADConnectorSqliteDbContext(IConfiguration configuration
            , Service.Core.IConnectorServiceInformation connectorServiceInformation
            , IDataProtectionProvider provider
            , DbContextOptions options) 
            : base(configuration, connectorServiceInformation, provider, options)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // Options already set by a factory or by dependency injection are left untouched.
            if (options.IsConfigured)
            {
                return;
            }

            // A blank rooted result falls back to a file named connector.db.
            var connectionString = GetRootedSqliteConnectionString(Configuration.GetConnectionString("LocalDb"));

            if (string.IsNullOrWhiteSpace(connectionString))
            {
                connectionString = "Data Source=connector.db";
            }

            // This replaces the parent's SQL Server setup completely, because the parent override
            // is never called.
            options
                .UseLazyLoadingProxies()
                .UseSqlite(connectionString);



        }

    }
}
