using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;
using System.Data;
using System.Text;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;

/// <summary>
/// SQLite strategy for migration: it has no pre- or post-migration scripts and inserts rows as raw
/// SQL inside one transaction.
/// </summary>
public class SqliteDbStrategy : MigrationToolkitBase
{
    public SqliteDbStrategy(
        DatabaseStrategyType databaseStrategyType,
        Type currentDbContextType,
        MigrationOptions migrationOptions,
        IServiceScopeFactory serviceScopeFactory,
        IMigrationDbFactoryProvider migrationDbFactoryProvider,
        IConnectorServiceInformation serviceInformation
    )
        : base(
            databaseStrategyType,
            currentDbContextType,
            migrationOptions,
            serviceScopeFactory,
            migrationDbFactoryProvider,
            serviceInformation
        ) { }

    public override IDatabaseMetadataService GetMetadataService()
    {
        // Created lazily and cached; CommitMigrationRaw requires this to have run first.
        return MetadataService ?? (MetadataService = new SqliteMetadataService(DbContext));
    }

    public override IDatabaseTypeConverter GetDbTypeConverter()
    {
        return DbTypeConverter ?? (DbTypeConverter = new SqliteDbTypeConverter());
    }

    /// <summary>
    /// This method is used to test the connection to the database
    /// </summary>
    /// <returns></returns>
    public override async Task<bool> TestConnectionAsync()
    {
        // https://stackoverflow.com/questions/3145401/check-if-database-exists-in-sqlite
        try
        {
            // The connection is opened explicitly so that the command below can use the context's
            // connection.
            await DbContext.Database.OpenConnectionAsync();

            // Create a new command
            await using var command = DbContext.Database.GetDbConnection().CreateCommand();

            // Set the command text
            command.CommandText = "SELECT sqlite_version();";

            // Execute the command and read the server version
            var result = await command.ExecuteScalarAsync();
            if (result is null || string.IsNullOrWhiteSpace(result.ToString()))
            {
                // Returning here leaves the connection open.
                return false;
            }

            await DbContext.Database.CloseConnectionAsync();
        }
        catch
        {
            return false;
        }

        return true;
    }

    /// <inheritdoc />
    public override Task ExecutePreMigrationScriptAsync()
    {
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public override Task ExecutePostMigrationScriptAsync()
    {
        return Task.CompletedTask;
    }

    /// <inheritdoc />

    // dataList is a list of lists
    // Each list is a table
    public override async Task CommitMigrationRaw(List<List<SqlRawDataItem>> rawDataList)
    {
        // Fails early when GetMetadataService has not been called, since the conversion of values
        // depends on it.
        if (MetadataService is null)
        {
            throw new InvalidOperationException("MetadataService is null");
        }

        // Convert the data types before generating the insert statements to ensure the sql statements are valid
        var convertedDataList = ConvertToSqlDataTypes(rawDataList);

        // Either every table's rows are inserted or none are.
        await using var transaction = await DbContext.Database.BeginTransactionAsync();

        try
        {
            await ProcessRawDataForSQLite(convertedDataList);

            // Commit the transaction
            await transaction.CommitAsync();
        }
        catch
        {
            // Rollback the transaction
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Processes raw data and executes the resulting SQL command asynchronously.
    /// </summary>
    /// <param name="rawDataList">A list of lists containing raw data items. Each inner list represents a set of column values for a specific table.</param>
    /// <remarks>
    /// This method takes in a list containing other lists. Each inner list represents a set of column values for a single entity (or row in database terminology). 
    /// The method then dynamically generates SQL insert statements based on the provided data and subsequently executes them.
    /// 
    /// For example, if the outer list contains inner lists with values for "Customer" and "CustomerClass" tables, this method will iterate through those lists and generate related SQL insert statements. 
    /// Each SQL insert statement corresponds to an individual row to be added to the respective database table.
    /// </remarks>
    /// <exception cref="Exception">Throws an exception if there's an error during the SQL command execution.</exception>
    private async Task ProcessRawDataForSQLite(List<List<SqlRawDataItem>> rawDataList)
    {
        var sqlCommandBuilder = new StringBuilder();

        foreach (var rawData in rawDataList)
        {
            // The table name is taken from the first item, so every inner list must be non-empty
            // and hold a single table's columns. Embedded double quotes are doubled for SQLite
            // identifier quoting.
            var tableName = rawData[0].TableName?.Replace("\"", "\"\"");

            // Correctly quote column names for SQLite & PostgreSQL (double quotes)
            var columnNames = string.Join(", ", rawData.Select(g => "\"" + g.ColumnName?.Replace("\"", "\"\"") + "\""));

            // Join the already converted values
            var values = string.Join(", ", rawData.Select(x => x.Value));

            // Construct SQL INSERT statement with correctly quoted table name and properly formatted values
            sqlCommandBuilder.AppendLine($"INSERT INTO \"{tableName}\" ({columnNames}) VALUES ({values});");
        }

        // All statements are sent as one batch; an empty list sends an empty command.
        await ExecuteStatementsAsync(sqlCommandBuilder.ToString());
    }

}
