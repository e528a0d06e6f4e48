/*
 * Reads SQL Server column types for a table from INFORMATION_SCHEMA.COLUMNS and keeps them in
 * memory per table name. CacheTableTypes must run for a table before GetColumnType is asked about
 * it. The cache is keyed by the exact table and column names, compared case-sensitively. Disposing
 * the service disposes the DbContext passed in, which the SQL Server strategy also uses.
 */
using Elberix.Connector.Service.Core.DbContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;

public class SqlServerMetadataService : IDatabaseMetadataService, IDisposable
{
    private readonly ConnectorDbContextBase dbContext;
    private readonly Dictionary<string, Dictionary<string, string>> tableTypeCache = new();

    public SqlServerMetadataService(ConnectorDbContextBase dbContext)
    {
        this.dbContext = dbContext;
    }

     public async Task CacheTableTypes(string tableName)
    {
        // A table already cached is never queried again, so column changes made later are not seen
        // by this instance.
        if (tableTypeCache.ContainsKey(tableName)) return;

        // SQL Server specific query
        var query = @"
        SELECT COLUMN_NAME, DATA_TYPE 
        FROM INFORMATION_SCHEMA.COLUMNS 
        WHERE TABLE_NAME = @tableName";

        // A table name that matches no rows still stores an empty dictionary. GetColumnType then
        // reports the column as not found rather than the table as uncached.
        var columnTypes = new Dictionary<string, string>();
        await using(var command = dbContext.Database.GetDbConnection().CreateCommand())
        {
            command.CommandText = query;
            // The table name is bound as a parameter rather than pasted into the query text.
            command.Parameters.Add(new SqlParameter("@tableName", tableName));

            await dbContext.Database.OpenConnectionAsync();
        
            await using var result = await command.ExecuteReaderAsync();
            while (await result.ReadAsync())
            {
                var columnName = result.GetString(0);
                var dataType = result.GetString(1);
                columnTypes[columnName] = dataType;
            }
        }

        // Store the fetched types in the cache
        tableTypeCache[tableName] = columnTypes;
    }
    /// <summary>
    /// Both misses throw InvalidOperationException: one when the table was never cached, the other
    /// when it lacks the column.
    /// </summary>
    public string GetColumnType(string tableName, string columnName)
    {
        if (!tableTypeCache.TryGetValue(tableName, out var columns))
        {
            throw new InvalidOperationException($"Types for table '{tableName}' have not been cached.");
        }

        string dataType;
        if (!columns.TryGetValue(columnName, out dataType))
        {
            throw new InvalidOperationException($"Column '{columnName}' not found in table '{tableName}'.");
        }

        return dataType;
    }
    public void Dispose()
    {
        dbContext?.Dispose();
    }
}
