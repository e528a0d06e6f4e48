using System.Data;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.Areas.Management.Database.Exceptions;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;

public class SqliteMetadataService : IDatabaseMetadataService, IDisposable
{
    private readonly Elberix.Connector.Service.Core.DbContext.ConnectorDbContextBase dbContext;
    private readonly Dictionary<string, Dictionary<string, string>> tableTypeCache =
        new Dictionary<string, Dictionary<string, string>>();

    public SqliteMetadataService(ConnectorDbContextBase dbContext)
    {
        this.dbContext = dbContext;
    }

    public async Task CacheTableTypes(string tableName)
    {
        if (tableTypeCache.ContainsKey(tableName))
        {
            return;
        }

        // The closing bracket is doubled so the name stays inside the bracketed identifier, e.g.
        // a]b becomes [a]]b].
        string query = $@"PRAGMA table_info([{tableName.Replace("]", "]]")}])";
        var columnTypes = new Dictionary<string, string>();

        await using var command = dbContext.Database.GetDbConnection().CreateCommand();
        command.CommandText = query;

        // The connection is opened here and this method does not close it.
        await dbContext.Database.OpenConnectionAsync();
        await using var result = await command.ExecuteReaderAsync();

        // A missing table returns no rows, so an empty map is cached and GetColumnType later
        // reports the column as not found.
        while (await result.ReadAsync())
        {
            // Each table_info row holds the column name at ordinal 1 and the declared type at
            // ordinal 2.
            string columnName = result.GetString(1);
            string columnType = result.GetString(2);
            columnTypes[columnName] = columnType;
        }

        tableTypeCache[tableName] = columnTypes;
    }

    public string GetColumnType(string tableName, string columnName)
    {
        if (!tableTypeCache.TryGetValue(tableName, out var columnTypes))
        {
            throw new InvalidOperationException(
                $"Types for table '{tableName}' have not been cached."
            );
        }

        if (!columnTypes.TryGetValue(columnName, out var columnType))
        {
            throw new InvalidOperationException(
                $"Column '{columnName}' not found in table '{tableName}'."
            );
        }

        return columnType;
    }

    public void Dispose()
    {
        dbContext?.Dispose();
    }
}
