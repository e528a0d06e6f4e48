using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// The database management settings of a connector service built on this host: statistics for every
/// table of its model, each named as the engine's SQL quotes it (the record counts put the name into
/// their SQL as it is), and no table may be left out of a migration.
/// </summary>
internal class DatabaseManagementConfiguration<TDb>(IServiceScopeFactory serviceScopeFactory) : IDatabaseManagementConfiguration where TDb : ConnectorDbContextBase
{
    public IEnumerable<string> TableNamesForStatistics()
    {
        using var scope = serviceScopeFactory.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<TDb>();
        var sqlGenerationHelper = db.GetService<ISqlGenerationHelper>();
        return db.Model.GetEntityTypes()
            .Where(entityType => entityType.GetTableName() != null)
            .Select(entityType => sqlGenerationHelper.DelimitIdentifier(entityType.GetTableName(), entityType.GetSchema()))
            .Distinct()
            .ToList();
    }

    public IEnumerable<string> OptionalTablesWhenMigrating() => [];
}
