/*
 * Extends the EF Core design-time factory with creation from an explicit connection string and
 * connector information. The out variance lets it stand as a ConnectorDbContextBase factory.
 */
using Microsoft.EntityFrameworkCore.Design;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;

public interface IMigrationDbContextFactory<out TDbContext> : IDesignTimeDbContextFactory<TDbContext> where TDbContext : ConnectorDbContextBase
{
	TDbContext CreateDbContextForMigration(string connectionString, IConnectorServiceInformation connectorServiceInformation);
}
