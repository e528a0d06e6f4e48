/*
 * Carries out the PostgreSQL side of a data migration: lazily built metadata and type-converter
 * helpers, a check that the target server is PostgreSQL, and a bulk write that turns each row into
 * an INSERT statement and runs the whole batch at once. Pre- and post-migration scripts do
 * nothing. CommitMigrationRaw needs GetMetadataService to have been called first, because it
 * checks the MetadataService property that call fills.
 */
using System.Collections.Generic;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using Microsoft.Extensions.DependencyInjection;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;

public class PostgresDbStrategy : MigrationToolkitBase
{
    public PostgresDbStrategy(DatabaseStrategyType databaseStrategyType, Type currentDbContextType, MigrationOptions migrationOptions, IServiceScopeFactory serviceScopeFactory, DbContext.IMigrationDbFactoryProvider migrationDbFactoryProvider, IConnectorServiceInformation serviceInformation) : base(databaseStrategyType, currentDbContextType, migrationOptions, serviceScopeFactory, migrationDbFactoryProvider, serviceInformation)
    { }

    /// <summary>
    /// Built once and stored in the base property; it receives this strategy's DbContext, which
    /// PostgresMetadataService.Dispose disposes.
    /// </summary>
    public override IDatabaseMetadataService GetMetadataService() => MetadataService ?? (MetadataService = new PostgresMetadataService(DbContext));

    public override IDatabaseTypeConverter GetDbTypeConverter() => DbTypeConverter ?? (DbTypeConverter = new PostgresDbTypeConverter());

    /// <summary>
    /// True only if SELECT version() mentions PostgreSQL or the server reports the database missing
    /// (SQLSTATE 3D000); any other failure, including a non-PostgreSQL server, gives false.
    /// </summary>
    public override async Task<bool> TestConnectionAsync()
    {
        try
        {
            await DbContext.Database.OpenConnectionAsync();
            await using (var cmd = DbContext.Database.GetDbConnection().CreateCommand())
            {
                cmd.CommandText = "SELECT version();";
                var version = await cmd.ExecuteScalarAsync();

                if (version == null || !version.ToString().Contains("PostgreSQL", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
            
            await DbContext.Database.CloseConnectionAsync();
        }
        catch (PostgresException ex) when (ex.SqlState == "3D000") // DB doesn't exist
        {
            return true;
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public override Task ExecutePreMigrationScriptAsync()
    {
        return Task.CompletedTask;
    }

    public override Task ExecutePostMigrationScriptAsync()
    {
        return Task.CompletedTask;
    }

    public override async Task CommitMigrationRaw(List<List<SqlRawDataItem>> rawDataList)
    {
        if (MetadataService == null)
        {
            throw new InvalidOperationException("MetadataService is null");
        }

        var convertedDataList = ConvertToSqlDataTypes(rawDataList);
        var transaction = await DbContext.Database.BeginTransactionAsync();

        try
        {
            // Replica mode keeps triggers, including foreign-key checks, from firing, so rows load
            // regardless of table order; setting it needs elevated rights, and SQLSTATE 42501
            // (insufficient privilege) leads to a rollback and a second run with triggers active,
            // outside the rolled-back transaction.
            await ProcessRawDataForPostgres(convertedDataList, useReplicationRole: true);
            await transaction.CommitAsync();
        }
        catch (PostgresException ex) when (ex.SqlState == "42501")
        {
            await transaction.RollbackAsync();
            await ProcessRawDataForPostgres(convertedDataList, useReplicationRole: false);
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
        finally
        {
            await transaction.DisposeAsync();
        }
    }

    private async Task ProcessRawDataForPostgres(List<List<SqlRawDataItem>> rawDataList, bool useReplicationRole)
    {
        var queries = new StringBuilder();

        foreach (var rawData in rawDataList)
        {
            // Each inner list is one row of one table, named by its first item; an empty inner
            // list throws here.
            var tableName = rawData[0].TableName;
            var columns = string.Join(", ", rawData.Select(g => $"\"{g.ColumnName}\""));
            // Values are joined by their ToString text, unquoted, so they must already be SQL
            // literals: Id=5 and Name='x' in table Items give INSERT INTO "Items" ("Id", "Name")
            // VALUES (5, 'x');
            var values = string.Join(", ", rawData.Select(x => x.Value));
            queries.AppendLine($"INSERT INTO \"{tableName}\" ({columns}) VALUES ({values});");
        }

        if (useReplicationRole)
        {
            await DbContext.Database.ExecuteSqlRawAsync("SET session_replication_role = replica;");
        }

        await ExecuteStatementsAsync(queries.ToString());

        if (useReplicationRole)
        {
            await DbContext.Database.ExecuteSqlRawAsync("SET session_replication_role = DEFAULT;");
        }
    }
}
