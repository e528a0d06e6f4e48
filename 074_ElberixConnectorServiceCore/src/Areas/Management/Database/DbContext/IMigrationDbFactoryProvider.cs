/*
 * Hands out a migration context factory per DatabaseType; Supports lets callers check a type
 * before calling GetFactory.
 */
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;

public interface IMigrationDbFactoryProvider
{
	IMigrationDbContextFactory<ConnectorDbContextBase> GetFactory(DatabaseType databaseType);

	bool Supports(DatabaseType databaseType);
}
