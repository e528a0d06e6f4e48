/*
 * Rebuilds the SQLite database file with VACUUM, which frees unused pages, and reports that
 * vacuuming is supported.
 */
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;

public class SqliteVacuumService<TDb> : IDatabaseVacuumService where TDb : ConnectorDbContextBase
{
    private readonly IDbContextFactory<TDb> dbContextFactory;

    public bool SupportsVacuuming { get; } = true;

    public SqliteVacuumService(IDbContextFactory<TDb> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
    }

    public async Task VacuumDatabaseAsync(CancellationToken cancellationToken)
    {
        // Each call creates its own context from the factory and disposes it at the end, so calls
        // share no context.
        await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);
        await dbContext.Database.ExecuteSqlRawAsync("VACUUM;", cancellationToken: cancellationToken);
    }
}
