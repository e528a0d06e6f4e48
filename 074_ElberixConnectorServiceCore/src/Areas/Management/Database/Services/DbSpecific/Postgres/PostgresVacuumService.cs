/*
 * Reports vacuuming as unsupported for PostgreSQL; VacuumDatabaseAsync throws
 * NotSupportedException at the call rather than returning a faulted task, so SupportsVacuuming is
 * the way to tell beforehand.
 */
using Elberix.Connector.Service.Core.DbContext;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;

public class PostgresVacuumService<TDb> : IDatabaseVacuumService where TDb : ConnectorDbContextBase
{
    public bool SupportsVacuuming => false;

    public Task VacuumDatabaseAsync(CancellationToken cancellationToken)
    {
        throw new System.NotSupportedException();
    }
}
