/*
 * Design-time factory for the SQL Server context, used by EF Core tooling. It reads
 * appsettings.xml from the current working directory plus user secrets, then builds the context
 * with the "LocalDb" connection string.
 */
using System;
using System.IO;

using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;

using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.AD.DbContext;

public class DbContextFactory : IDesignTimeDbContextFactory<ADConnectorDbContext>
{
    public ADConnectorDbContext CreateDbContext(string[] args)
    {
        var configuration = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddXmlFile("appsettings.xml")
            .AddUserSecrets<Startup>()
            .Build();

        var connectionString = configuration.GetConnectionString("LocalDb");
        var optionsBuilder = new DbContextOptionsBuilder<ADConnectorDbContext>();

        optionsBuilder.UseSqlServer(connectionString);

        // The service information is fixed to species "ad" with an empty Guid. The ephemeral
        // provider keeps its keys only in memory, so anything it protects cannot be read by
        // another instance.
        return new ADConnectorDbContext(configuration
            , new ConnectorServiceInformation() { Species = "ad", Id = Guid.Empty }
            , new EphemeralDataProtectionProvider()
            , optionsBuilder.Options);
    }
}
