/*
 * Reports SQL Server as not supporting vacuuming and throws NotSupportedException if a vacuum is
 * requested anyway, so callers check SupportsVacuuming first.
 */
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;

public class SqlServerVacuumService<TDb> : IDatabaseVacuumService where TDb : ConnectorDbContextBase
{
    public bool SupportsVacuuming => false;
    public Task VacuumDatabaseAsync(CancellationToken cancellationToken)
    {
        throw new NotSupportedException("Vacuuming is not supported for SqlServer");
    }
}
