/*
 * Reports per-table row counts and a combined row count and storage size for the tables that the
 * management configuration lists. Each public method creates its own context from the factory and
 * disposes it when done. It walks the configured names in order, opening and closing the context's
 * connection around each raw query. Row counts for statistics run as raw SQL on the configured
 * name, while the size report first maps each name back to an entity in the model and skips names
 * it cannot match.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public class DatabaseStatisticsService<TDbContext>(
	IDatabaseManagementConfiguration databaseManagementConfiguration,
	IDbContextFactory<TDbContext> dbContextFactory) : IDatabaseStatisticsService where TDbContext : ConnectorDbContextBase
{
	public async Task<List<DatabaseStatistic>> GetDatabaseStatisticsAsync(CancellationToken cancellationToken)
	{
		var tableNames = databaseManagementConfiguration.TableNamesForStatistics();
		var statistics = new List<DatabaseStatistic>();

		// The context lives for the whole loop, and `await using` disposes it once every table has
		// been counted.
		await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);

		foreach (var tableName in tableNames)
		{
			// The name is used even if no entity in the model maps to it, so this list can include
			// tables that the size report skips.
			var recordCount = await GetRecordCountAsync(tableName, db);

			statistics.Add(new DatabaseStatistic
			{
				TableName = tableName,
				RecordCount = recordCount
			});
		}

		return statistics;
	}

	public async Task<DatabaseSizeInfo> GetDatabaseSizeInfoAsync(CancellationToken cancellationToken)
	{
		var tableNames = databaseManagementConfiguration.TableNamesForStatistics();

	    // The total is an int, just as each per-table `CountAsync` result is.
	    var totalRecordCount = 0;
	    long totalSizeInBytes = 0;

		await using var db = await dbContextFactory.CreateDbContextAsync(cancellationToken);
		// The identifier helper is taken once so that each entity's quoted name can be compared in
		// the same form the configuration uses.
		var sqlGenerationHelper = db.GetService<ISqlGenerationHelper>();

        foreach (var tableName in tableNames)
		{
			#region " Entity Count "
			// A configured name matches only in the provider's delimited form with its schema. For
			// example, table Orders in schema app, on a provider that quotes with double quotes,
			// must be configured as "app"."Orders".
			var entityType = db.Model.GetEntityTypes().FirstOrDefault(e => e.GetTableName() != null && sqlGenerationHelper.DelimitIdentifier(e.GetTableName(), e.GetSchema()) == tableName);
			if (entityType is null)
			{
				continue;
			}

			// Calls the parameterless `DbContext.Set<T>()` for the matched entity's CLR type,
			// because that type is known only at run time.
			var dbSetProp = db.GetType().GetMethod("Set", Type.EmptyTypes)?.MakeGenericMethod(entityType.ClrType).Invoke(db, null);
			if (dbSetProp is null)
			{
				continue;
			}

			// The two-parameter overload is `CountAsync(source, cancellationToken)`, the one
			// without a predicate.
			var countAsyncMethod = typeof(EntityFrameworkQueryableExtensions)
				.GetMethods()
				.FirstOrDefault(m => m.Name == nameof(EntityFrameworkQueryableExtensions.CountAsync) && m.GetParameters().Length == 2)
				?.MakeGenericMethod(entityType.ClrType);
			if (countAsyncMethod is null)
			{
				continue;
			}

			var countTask = (Task<int>)countAsyncMethod.Invoke(
				null,
				[dbSetProp, CancellationToken.None])!;

			var tableRecordCount = await countTask;
			totalRecordCount += tableRecordCount;
			#endregion " Entity Count "

			#region " Size of Table "
			var tableSql = "SELECT SUM(DATA_LENGTH + INDEX_LENGTH) FROM information_schema.TABLES WHERE TABLE_NAME = @tableName;";
			var sizeConnection = db.Database.GetDbConnection();
			await sizeConnection.OpenAsync();
			using var sizeCommand = sizeConnection.CreateCommand();
			sizeCommand.CommandText = tableSql;
			var tableNameParameter = sizeCommand.CreateParameter();
			tableNameParameter.ParameterName = "@tableName";
			// The bare table name is bound here, not the delimited one used for matching. The
			// query does not filter by schema, so rows for every schema holding that name are
			// summed.
			tableNameParameter.Value = entityType.GetTableName();
			sizeCommand.Parameters.Add(tableNameParameter);
			var tableSizeResult = await sizeCommand.ExecuteScalarAsync();
			await sizeConnection.CloseAsync();
			// A missing or NULL sum, such as when no row matches, counts as 0 bytes.
			long tableSizeInBytes = tableSizeResult is null or DBNull ? 0 : Convert.ToInt64(tableSizeResult);
			totalSizeInBytes += tableSizeInBytes;
			#endregion " Size of Table "
        }

	    return new DatabaseSizeInfo
	    {
			TotalSizeInBytes = totalSizeInBytes,
			TotalEntityCount = totalRecordCount
	    };
	}


	/// <summary>
	/// Puts the configured name straight into the SQL text, so it must already be a valid table
	/// reference for the database. The connection is opened before the query and closed after it.
	/// </summary>
	private async Task<int> GetRecordCountAsync(string tableName, TDbContext db)
	{
		var countQuery = $"SELECT COUNT(*) FROM {tableName};";

		var connection = db.Database.GetDbConnection();
		
		await connection.OpenAsync();

		using var command = connection.CreateCommand();

		command.CommandText = countQuery;

		var result = await command.ExecuteScalarAsync();

		await connection.CloseAsync();

		// `Convert.ToInt32` accepts whichever numeric type the provider returns for `COUNT(*)`.
		return Convert.ToInt32(result);
	}
}
