/*
 * Reads column data types for tables in the public schema from information_schema and keeps them
 * in an in-memory cache keyed by table name, then by column name. CacheTableTypes must run for a
 * table before GetColumnType can answer for it; the service disposes the DbContext it is given.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;

public class PostgresMetadataService : IDatabaseMetadataService, IDisposable
{
    private readonly ConnectorDbContextBase dbContext;

    // Cache structure: tableName -> {columnName -> dataType}
    private readonly Dictionary<string, Dictionary<string, string>> tableTypeCache = new ();

    public PostgresMetadataService(ConnectorDbContextBase dbContext)
    {
        this.dbContext = dbContext;
    }

    public async Task CacheTableTypes(string tableName)
    {
        // Each table is queried at most once per instance; a table with no columns in the public
        // schema is cached as an empty map, so later lookups report its columns as missing.
        if (tableTypeCache.ContainsKey(tableName))
        {
            return; // Already cached
        }

        const string sql = @"
SELECT column_name, data_type 
FROM information_schema.columns 
WHERE table_name = @tableName AND table_schema = 'public'";

        var columnTypes = new Dictionary<string, string>();

        
        await using var command = dbContext.Database.GetDbConnection().CreateCommand();
        command.CommandText = sql;
        
        // The table name is bound as a parameter rather than spliced into the SQL.
        var tableParameter = new NpgsqlParameter("@tableName", tableName);
        command.Parameters.Add(tableParameter);

        await dbContext.Database.OpenConnectionAsync();
        
        
        await using (var result = await command.ExecuteReaderAsync())
        {
            while (await result.ReadAsync())
            {
                var columnName = result.GetString(0);
                // data_type holds names such as "character varying" or "timestamp with time zone".
                var dataType = result.GetString(1);
                columnTypes[columnName] = dataType;
            }
        }

        tableTypeCache[tableName] = columnTypes;
    }

    public string GetColumnType(string tableName, string columnName)
    {
        if (tableTypeCache.TryGetValue(tableName, out var columnTypes))
        {
            if (columnTypes.TryGetValue(columnName, out var type))
            {
                return type;
            }
            throw new InvalidOperationException($"Column '{columnName}' not found in table '{tableName}'.");
        }

        throw new InvalidOperationException($"Types for table '{tableName}' have not been cached.");
    }

    public void Dispose()
    {
        dbContext?.Dispose();
    }
}
