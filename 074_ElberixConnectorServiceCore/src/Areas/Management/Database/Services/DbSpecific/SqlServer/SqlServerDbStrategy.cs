/*
 * Supplies the SQL Server behaviour for the migration toolkit base. It lazily builds the SQL
 * Server metadata service and type converter, checks that the connection reaches SQL Server, and
 * switches table constraints off before a migration and back on after it. Migrated rows are
 * written as one batch of INSERT statements inside a transaction. If SQL Server rejects explicit
 * values for identity columns, that transaction rolls back and the whole set is rewritten in a new
 * one, with IDENTITY_INSERT switched on around each row. The DbContext used throughout comes from
 * the base class.
 */
using System.Data;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;

public class SqlServerDbStrategy : MigrationToolkitBase
{
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly MigrationOptions migrationOptions;
    private readonly IMigrationDbFactoryProvider migrationDbFactoryProvider;    
    private readonly IConnectorServiceInformation serviceInformation;

    public SqlServerDbStrategy(DatabaseStrategyType databaseStrategyType, Type currentDbContextType, MigrationOptions migrationOptions, IServiceScopeFactory serviceScopeFactory, IMigrationDbFactoryProvider migrationDbFactoryProvider, IConnectorServiceInformation serviceInformation) : base(databaseStrategyType, currentDbContextType, migrationOptions, serviceScopeFactory, migrationDbFactoryProvider, serviceInformation)
    {
    }

    public override IDatabaseMetadataService GetMetadataService()
    {
        // The instance is stored in the base property on the first call, so later calls return the
        // same service bound to the same DbContext.
        return MetadataService ??
                              (MetadataService = new SqlServerMetadataService(DbContext));
    }

    public override IDatabaseTypeConverter GetDbTypeConverter()
    {
        // Created once and then reused, like the metadata service.
        return DbTypeConverter ??
                            (DbTypeConverter = new SqlServerDbTypeConverter());
    }

    public override async Task<bool> TestConnectionAsync()
    {
        // Any exception, including a failed open, is turned into a false result instead of being
        // thrown.
        try
        {
            // Open the database connection
            await DbContext.Database.OpenConnectionAsync();
            var connection = DbContext.Database.GetDbConnection();
            await using (var command = connection.CreateCommand())
            {
                // Use a simple query to check SQL Server
                command.CommandText = "SELECT @@VERSION";
                var result = await command.ExecuteScalarAsync();
                // A reachable server whose version text lacks the SQL Server product name,
                // compared without regard to case, counts as a failed test.
                if (result == null || !result.ToString().Contains("Microsoft SQL Server", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
           
            // Close the database connection
            await DbContext.Database.CloseConnectionAsync();
        }
        catch
        {
            return false;
        }

        return true;
    }

    public override async Task ExecutePreMigrationScriptAsync()
    {
        // sp_msforeachtable runs the statement once per user table with ? replaced by that table's
        // name. Disabling foreign key and check constraints lets rows be inserted in any table
        // order during the migration.
        await DbContext.Database.ExecuteSqlRawAsync("EXEC sp_msforeachtable 'ALTER TABLE ? NOCHECK CONSTRAINT ALL'");
    }

    public override async Task ExecutePostMigrationScriptAsync()
    {
        // WITH CHECK makes SQL Server revalidate the rows already present when the constraints are
        // re-enabled, so existing data that violates them makes this call fail.
        await DbContext.Database.ExecuteSqlRawAsync("EXEC sp_msforeachtable 'ALTER TABLE ? WITH CHECK CHECK CONSTRAINT ALL'");
    }

    public override async Task CommitMigrationRaw(List<List<SqlRawDataItem>> rawDataList)
    {
        // This flag is set only when the first attempt fails with one of the identity-related
        // errors matched by the filter below (error number 544 or 8102, or the message text). The
        // retry waits until the first transaction is disposed, because a DbContext can hold only
        // one open transaction.
        bool identityColumnsPreventInsert = false;

         // Start a transaction
         using (var transaction = await DbContext.Database.BeginTransactionAsync())
         {
             // Any exception other than the filtered SqlException leaves this block uncommitted.
             // Disposing the transaction rolls it back, and the exception propagates to the
             // caller.
             try
             {
                 // Attempt to insert with IDENTITY_INSERT off (default for SQL Server)
                 await ProcessRawDataForSqlServer(rawDataList, useIdentityInsert: false);

                 // Commit the transaction
                 await transaction.CommitAsync();
             }
             catch (SqlException ex) when (ex.Number == 544 || ex.Number == 8102 || ex.Message.Contains("Cannot insert explicit value", StringComparison.OrdinalIgnoreCase))
             {
                 // Identity insert issue, retry with IDENTITY_INSERT ON
                 identityColumnsPreventInsert = true;
             }
         }
    
        // Retry with IDENTITY_INSERT ON if needed
        if (identityColumnsPreventInsert)
        {
            // By this point the first transaction has been disposed without commit, so any rows it
            // inserted before the error are rolled back and the retry starts again from the full
            // list.
            using var retryTransaction = await DbContext.Database.BeginTransactionAsync();
            {
                try
                {
                    await ProcessRawDataForSqlServer(rawDataList, useIdentityInsert: true);


                    // Commit the retry transaction
                    await retryTransaction.CommitAsync();
                }
                catch
                {
                    // Rollback the retry transaction on failure
                    await retryTransaction.RollbackAsync();
                    // The original exception is rethrown after the rollback, so a failure on the
                    // identity-insert path still reaches the caller.
                    throw;
                }
            }
         }
    }

    /// <summary>
    /// Each inner list is one row whose items share a table name. The table is read from the first
    /// item, so an empty inner list raises an index exception. Values are pasted in unquoted, so
    /// each must already be a SQL literal. Example: items Id=5 and Name='Bob' for table Users give
    /// INSERT INTO [Users] ([Id], [Name]) VALUES (5, 'Bob');
    /// </summary>
    private async Task ProcessRawDataForSqlServer(List<List<SqlRawDataItem>> rawDataList, bool useIdentityInsert)
    {
        StringBuilder insertStatements = new StringBuilder();

        foreach (var itemList in rawDataList)
        {
            string tableName = itemList[0].TableName;

            // Set identity insert ON if required
            if (useIdentityInsert)
            {
                insertStatements.AppendLine($"SET IDENTITY_INSERT {QuoteIdentifier(tableName)} ON;");
            }

            // Generate the insert statement
            var insertStatement = $"INSERT INTO {QuoteIdentifier(tableName)} ({string.Join(", ", itemList.Select(g => QuoteIdentifier(g.ColumnName)))}) VALUES ({string.Join(", ", itemList.Select(x => x.Value))});";
            insertStatements.AppendLine(insertStatement);

            // Set identity insert OFF if required
            if (useIdentityInsert)
            {
                // SQL Server allows IDENTITY_INSERT ON for only one table per session at a time.
                // It is switched off after each row so that the next row's table can switch it on.
                insertStatements.AppendLine($"SET IDENTITY_INSERT {QuoteIdentifier(tableName)} OFF;");
            }
        }

        // Execute all statements as a batch
        await ExecuteStatementsAsync(insertStatements.ToString());
    }

    private static string QuoteIdentifier(string name)
    {
        // Closing brackets are doubled inside the bracket quotes, so a name such as a]b becomes
        // [a]]b].
        return "[" + name.Replace("]", "]]") + "]";
    }
    
}
