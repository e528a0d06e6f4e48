/*
 * Copies the contents of one Entity Framework Core database into another, with each side reached
 * through its own migration toolkit. A run first replaces the target's Data Protection keys with
 * the source's and runs the target's pre-migration script. It then walks the target model's tables
 * in foreign-key order, reads each table with raw SQL, turns every source row into column/value
 * items and hands them to the target toolkit in batches. The post-migration script runs even when
 * a step throws. Progress goes out as MigrationStatusUpdateEvent payloads.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Logging;
using Elberix.EventAggregator;
using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Events;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services
{
    public sealed class DatabaseMigrationService : IDatabaseMigrationService, IDisposable
    {
        private bool isDisposed;
        /// <summary>
        /// The service disposes both toolkits. Each supplies its own DbContext and type converter;
        /// the target toolkit also supplies the scripts, the metadata cache and the raw commit.
        /// </summary>
        private readonly IMigrationToolkit sourceDbToolkit;
        private readonly IMigrationToolkit targetDbToolkit;
        /// <summary>
        /// Two settings are read from here: TablesToExclude removes tables from the copy, and
        /// CheckIfExistsBeforeInsert turns on a per-row key lookup in the target.
        /// </summary>
        private readonly MigrationOptions migrationOptions;
        private readonly IEventAggregator eventAggregator;
        private readonly ILogger logger;

        public DatabaseMigrationService(
            IMigrationToolkit sourceDbToolkit,
            IMigrationToolkit targetDbToolkit,
            MigrationOptions migrationOptions,
            IEventAggregator eventAggregator,
            ILogger logger)
        {
            this.sourceDbToolkit = sourceDbToolkit;
            this.targetDbToolkit = targetDbToolkit;
            this.migrationOptions = migrationOptions;
            this.eventAggregator = eventAggregator;
            this.logger = logger;
        }

        /// <summary>
        /// Resets both toolkits, while connection testing and initialization below involve only the
        /// target.
        /// </summary>
        public void Reset()
        {
            sourceDbToolkit.Reset();
            targetDbToolkit.Reset();
        }

        public async Task<bool> TestConnectionAsync()
        {
            return await targetDbToolkit.TestConnectionAsync();
        }

        public async Task InitializeDatabaseAsync()
        {
            await targetDbToolkit.InitializeDatabaseAsync();
        }

        /// <summary>
        /// The finally block runs the post-migration script whether the key copy, the pre-migration
        /// script or the table copy fails; once it completes, any exception from the try block
        /// continues to propagate.
        /// </summary>
        public async Task MigrateDatabaseAsync()
        {
            try
            {
                // Keys are saved in their own SaveChangesAsync calls before the pre-migration
                // script, so they stay written even if the table copy later fails.
                await MigrateDataProtectionKeys();
                await targetDbToolkit.ExecutePreMigrationScriptAsync();
                await CopyDataToSqlServer();
            }
            finally
            {
                await targetDbToolkit.ExecutePostMigrationScriptAsync();
            }
        }

        public async Task<bool> VerifyDatabaseAsync()
        {
            logger.LogInformation("Database verification is not yet implemented");
            return true;
        }

        private async Task CopyDataToSqlServer()
        {
            // Table order comes from the target model. Names listed in TablesToExclude are skipped
            // here but still take part in the ordering.
            var tableNames = await FetchTableNamesAsync(targetDbToolkit.DbContext);

            foreach (var tableName in tableNames)
            {
                if (!migrationOptions.TablesToExclude.Contains(tableName))
                    await MigrateTable(sourceDbToolkit.DbContext, targetDbToolkit.DbContext, tableName);
            }
        }

        private async Task<IEnumerable<string>> FetchTableNamesAsync(ConnectorDbContextBase dbContext)
        {
            // Public instance properties of the concrete context type. GetAllTableNames keeps
            // those whose first generic argument is a mapped entity, which picks up the DbSet<T>
            // properties.
            var dbSetProperties = dbContext.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            // Extract dependencies from foreign keys
            var dependencies = ExtractDependencies(dbContext);

            // Perform topological sort to determine migration order
            var migrationOrder = TopologicalSort(dependencies);

            // If any tables remain that were not added in the tsort (for example, because they are 
            // not linked to other tables at all), simply add them in the order we find them.
            var remainingTables = await GetAllTableNames(dbContext, dbSetProperties);
            // Except uses case-sensitive string equality and also drops duplicates, so a table
            // reached from two DbSet properties is appended once.
            var remainingTablesInDbContext = remainingTables.Except(migrationOrder).ToList();
            // Example: with DbSets for Customers, Orders and Settings, where Orders has a foreign
            // key to Customers, the sort yields Customers then Orders, and Settings is appended
            // after them.
            migrationOrder.AddRange(remainingTablesInDbContext);

            // We also need to handle TPD and TPH configurations
            var tableNameToEntityType = dbContext.Model.GetEntityTypes()
                .GroupBy(et => et.GetTableName())
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            // Get tables from the target dbcontext that are not in migrationOrder
            var remainingTargetTablesInDbContext = tableNameToEntityType.Keys
                .Except(migrationOrder, StringComparer.OrdinalIgnoreCase)
                .ToList();
            // This pass adds tables reached only through entity types without a DbSet property of
            // their own. It ignores case, so a name differing only in case from one already
            // ordered is not added again.
            migrationOrder.AddRange(remainingTargetTablesInDbContext);

            // Every name appears once. Tables in foreign-key cycles are still included, but their
            // relative order follows the depth-first walk.
            return migrationOrder;
        }

        /// <summary>
        /// Replaces the target's key ring wholesale. The source keys are materialized with ToList
        /// before the target is touched, then all target keys are deleted and saved, and then every
        /// source key is added and saved in a second call.
        /// </summary>
        private async Task MigrateDataProtectionKeys()
        {
            // Fetch Data Protection keys from SourceConnectorSqliteDbContext
            var sqliteKeys = sourceDbToolkit.DbContext.DataProtectionKeys.ToList();

            // Remove all existing keys from the target database
            targetDbToolkit.DbContext.DataProtectionKeys.RemoveRange(targetDbToolkit.DbContext.DataProtectionKeys);
            await targetDbToolkit.DbContext.SaveChangesAsync();

            // Insert the keys into TargetConnectorSqlServerDbContext
            foreach (var key in sqliteKeys)
            {
                // Only FriendlyName and Xml are copied and Id is not set from the source row, so
                // key identifiers are not carried over.
                targetDbToolkit.DbContext.DataProtectionKeys.Add(new DataProtectionKey
                {
                    FriendlyName = key.FriendlyName,
                    Xml = key.Xml
                });
            }

            await targetDbToolkit.DbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Copies one table: it finds the entity types mapped to the table on both sides and reads
        /// all rows from both databases. It stops if the row counts match; otherwise it streams
        /// converted rows to the target in chunks.
        /// </summary>
        private async Task MigrateTable(
            ConnectorDbContextBase sourceDbContext,
            ConnectorDbContextBase targetDbContext,
            string tableName)
        {
            PublishMigrationStatus($"Copying table {tableName}", row: 1);

            var (sourceEntityTypes, targetEntityTypes) = GetEntityTypes(sourceDbContext, targetDbContext, tableName);

            // A table that no target entity type maps to with exactly this casing is skipped
            // without error.
            if (targetEntityTypes == null || !targetEntityTypes.Any()) return;

            var (firstSourceEntityType, firstTargetEntityType) =
                GetFirstEntityTypes(sourceEntityTypes, targetEntityTypes);

            // Both key lookups run against the target model, so the first source CLR type must
            // also be mapped there with a primary key, or the null-forgiving dereference throws.
            var (sourceKeyProperties, targetKeyProperties) =
                GetKeyProperties(targetDbContext, firstSourceEntityType, firstTargetEntityType);

            // Fetch data as dynamic objects using raw SQL
            var sourceEntities = await FetchTableDataAsync(sourceDbContext, tableName);
            // Both tables are read completely into memory before anything is written.
            var targetEntities = await FetchTableDataAsync(targetDbContext, tableName);

            // Matching counts count as done whatever the contents. 0 against 0 skips an empty
            // table, and 10 against 10 skips even if values differ. 10 against 4 copies again and
            // leaves rows already present to the CheckIfExistsBeforeInsert lookup.
            if (TableAlreadyMigrated(sourceEntities, targetEntities)) return;

            // Fetch the discriminator column name (if any)
            string? discriminatorColumnOrNull = sourceDbContext.Model.FindEntityType(firstSourceEntityType)
                ?.FindDiscriminatorProperty()?.Name;

            // Using raw SQL
            IAsyncEnumerable<List<SqlRawDataItem>> createdEntities = CreateAndPopulateEntities(
                targetDbContext,
                tableName,
                sourceEntities,
                targetEntityTypes,
                firstTargetEntityType,
                discriminatorColumnOrNull,
                sourceKeyProperties,
                targetKeyProperties
            );

            // The enumerable above is lazy, so no row is converted until the await foreach below,
            // and the target's column types for this table are cached before the first commit.
            await targetDbToolkit.GetMetadataService().CacheTableTypes(tableName);

            var rowsInserted = 0;

            // Buffer groups up to 200 yielded rows per commit: with 450 yielded rows the status
            // shows 200, 400, then 450. Rows skipped by the existence check are never yielded, so
            // they are not counted.
            await foreach (var chunk in createdEntities.Buffer(200))
            {
                if (!chunk.Any()) continue;

                rowsInserted += chunk.Count;

                PublishMigrationStatus($"Saving changes: {rowsInserted} entities", row: 2);

                await targetDbToolkit.CommitMigrationRaw(chunk.ToList());
            }
        }

        /// <summary>
        /// Nothing is throttled here, so CreateAndPopulateEntities limits its own calls by
        /// reporting only when the percentage changes.
        /// </summary>
        private void PublishMigrationStatus(string statusMsg, int row)
        {
            eventAggregator
                .GetEvent<MigrationStatusUpdateEvent>()
                .Publish(new MigrationStatusUpdatePayload
                {
                    Message = statusMsg,
                    Row = row
                });
        }

        /// <summary>
        /// Table names are compared with case-sensitive equality. A table holding an inheritance
        /// hierarchy returns several entity types, and the source list comes first in the tuple.
        /// </summary>
        private (List<IEntityType>, List<IEntityType>) GetEntityTypes(
            ConnectorDbContextBase sourceDbContext,
            ConnectorDbContextBase targetDbContext,
            string tableName)
        {
            var targetEntityTypes = targetDbContext.Model.GetEntityTypes()
                .Where(et => et.GetTableName() == tableName)
                .ToList();

            var sourceEntityTypes = sourceDbContext.Model.GetEntityTypes()
                .Where(et => et.GetTableName() == tableName)
                .ToList();

            return (sourceEntityTypes, targetEntityTypes);
        }

        private (Type? sourceEntityType, Type? targetEntityType)
            GetFirstEntityTypes(
                IEnumerable<IEntityType> sourceEntityTypes,
                IEnumerable<IEntityType> targetEntityTypes)
        {
            // For a hierarchy, the first type in model enumeration order becomes the default
            // target type and the one used for key lookup. An empty list gives null.
            var firstSourceEntityType = sourceEntityTypes.FirstOrDefault()?.ClrType;
            var firstTargetEntityType = targetEntityTypes.FirstOrDefault()?.ClrType;

            return (firstSourceEntityType, firstTargetEntityType);
        }

        private (List<IProperty> sourceKeyProperties, List<IProperty> targetKeyProperties)
            GetKeyProperties(ConnectorDbContextBase dbContext, Type firstSourceEntityType, Type firstTargetEntityType)
        {
            var sourceKeyProperties =
                dbContext.Model.FindEntityType(firstSourceEntityType)!.FindPrimaryKey()!.Properties;

            var targetKeyProperties =
                dbContext.Model.FindEntityType(firstTargetEntityType)!.FindPrimaryKey()!.Properties;

            return (sourceKeyProperties.ToList(), targetKeyProperties.ToList());
        }

        private bool TableAlreadyMigrated(List<dynamic> sourceEntities, List<dynamic> targetEntities)
        {
            return sourceEntities.Count == targetEntities.Count;
        }

        /// <summary>
        /// Yields one list of items per source row, lazily, so each row is converted only when the
        /// caller's buffer asks for it.
        /// </summary>
        private async IAsyncEnumerable<List<SqlRawDataItem>> CreateAndPopulateEntities(
            ConnectorDbContextBase targetDbContext,
            string tableName,
            IReadOnlyList<dynamic> sourceEntities,
            IEnumerable<IEntityType> targetEntityTypes,
            Type firstTargetEntityType,
            string? discriminatorColumnOrNull,
            IReadOnlyCollection<IProperty> sourceKeyProperties,
            IReadOnlyCollection<IProperty> targetKeyProperties
        )
        {
            var totalEntites = sourceEntities.Count;
            var prevReported = -1;

            for (var current = 0; current < sourceEntities.Count; current++)
            {
                var sourceEntity = sourceEntities[current];

                // The percentage is truncated: with 3 rows the reports are 0, 33 and 66. It is
                // computed before the row is processed, so 100 is never reported, and with 0 rows
                // the loop body never runs.
                var progress = (int)((double)current / totalEntites * 100);

                if (progress != prevReported)
                {
                    PublishMigrationStatus($"Progress: {progress} % ({current} of {totalEntites}) entities", row: 3);
                    prevReported = progress;
                }

                var sourceEntityDictionary = (IDictionary<string, object>)sourceEntity;

                // Determine the correct IEntityType based on discriminator value
                var targetEntityType = firstTargetEntityType;

                if (discriminatorColumnOrNull != null)
                {
                    // A missing discriminator column, a target type whose discriminator value is
                    // null, or no type matching the row's value all throw inside this block. They
                    // are swallowed, leaving the first target type in place.
                    try
                    {
                        var discriminatorValue = sourceEntityDictionary[discriminatorColumnOrNull]?.ToString();

                        // A null discriminator in the row keeps the first target type without any
                        // lookup.
                        if (discriminatorValue != null)
                            targetEntityType = targetEntityTypes
                                .FirstOrDefault(et => et.GetDiscriminatorValue().ToString() == discriminatorValue)!
                                .ClrType;
                    }
                    catch
                    {
                        // pass
                    }
                }

                var sourceEntityDict = (IDictionary<string, object>)sourceEntity;

                // Only the converted target key values are used, and they feed the existence
                // lookup below.
                var targetKeyValues = ExtractAndConvertKeyValues(
                    sourceEntityDict,
                    sourceKeyProperties,
                    targetKeyProperties
                ).targetKeyValues;

                // Check if entity exists in target database
                if (migrationOptions.CheckIfExistsBeforeInsert)
                {
                    // FindAsync returns an entity already tracked by the target context without
                    // querying, otherwise it queries by key. A found row is skipped entirely,
                    // although its progress message may already have been published.
                    var existingTargetEntity =
                        await targetDbContext.FindAsync(targetEntityType, targetKeyValues);

                    // Skip if entity already exists
                    if (existingTargetEntity != null) continue;
                }

                // Create target entity using raw SQL
                var propertyInfos = targetEntityType.GetProperties();
                var eCollection = new List<SqlRawDataItem>();

                // Every source column becomes one item, including columns with no matching
                // property. The type comes from a case-insensitive property-name match on the
                // resolved type, else from the value's runtime type, or object for null. Example:
                // column createdAt matching a DateTime? property gets DateTime? even when null.
                foreach (var (key, value) in sourceEntityDict)
                {
                    var propertyInfo = propertyInfos.FirstOrDefault(p =>
                        p.Name.Equals(key, StringComparison.OrdinalIgnoreCase));

                    Type inferredType;

                    if (propertyInfo != null)
                    {
                        inferredType = propertyInfo.PropertyType;
                    }
                    else
                    {
                        inferredType = value?.GetType() ?? typeof(object);
                    }

                    eCollection.Add(new SqlRawDataItem
                    {
                        TableName = tableName,
                        ColumnName = key,
                        Value = value,
                        TargetType = inferredType
                    });
                }

                if (eCollection.Any())
                    yield return eCollection;
            }
        }

        /// <summary>
        /// Pairs source and target key properties by position, so the target key must have at least
        /// as many properties as the source key. A key missing from the row, looked up by property
        /// name, leaves null at that index in both arrays.
        /// </summary>
        private (object[] sourceKeyValues, object[] targetKeyValues) ExtractAndConvertKeyValues(
            IDictionary<string, object> sourceDictionary,
            IEnumerable<IProperty> sourceKeyProperties,
            IEnumerable<IProperty> targetKeyProperties)
        {
            var sourceKeys = sourceKeyProperties.ToList();
            var targetKeys = targetKeyProperties.ToList();

            var sourceKeyValues = new object[sourceKeys.Count];
            var targetKeyValues = new object[targetKeys.Count];

            for (var i = 0; i < sourceKeys.Count; i++)
            {
                var sourceKey = sourceKeys[i];
                var targetKey = targetKeys[i];

                if (sourceDictionary.TryGetValue(sourceKey.Name, out var keyValue))
                {
                    var sourceKeyType = sourceKey.ClrType;
                    var targetKeyType = targetKey.ClrType;

                    try
                    {
                        // Each side's converter is applied in turn. A DataConversionException from
                        // either call is rethrown as a plain Exception whose message names the
                        // source key type.
                        sourceKeyValues[i] = sourceDbToolkit.GetDbTypeConverter()
                            .ToDbContextKeyValue(keyValue, sourceKeyType);

                        targetKeyValues[i] = targetDbToolkit.GetDbTypeConverter()
                            .ToDbContextKeyValue(keyValue, targetKeyType);
                    }
                    catch (Exceptions.DataConversionException)
                    {
                        throw new Exception($"Failed to convert key value to type {sourceKeyType}: {keyValue}");
                    }

                    // The source slot ends with the raw value instead of the converted one, and
                    // the caller reads only targetKeyValues.
                    sourceKeyValues[i] = keyValue;
                }
            }

            return (sourceKeyValues, targetKeyValues);
        }

        /// <summary>
        /// Maps each property's first generic type argument to its table in this context's model,
        /// in reflection order. Non-generic properties, unmapped arguments and entities without a
        /// table are skipped.
        /// </summary>
        private async Task<List<string>> GetAllTableNames(ConnectorDbContextBase sqlServerDbContext,
            PropertyInfo[] dbSetProperties)
        {
            var list = new List<string>();

            foreach (PropertyInfo dbSetProperty in dbSetProperties)
            {
                var dbSetType = dbSetProperty.PropertyType.GetGenericArguments().FirstOrDefault();

                if (dbSetType == null) continue;

                var entityType = sqlServerDbContext.Model.FindEntityType(dbSetType);
                var tableName = entityType?.GetTableName();

                if (tableName is not null)
                    list.Add(tableName);
            }

            return list;
        }

        /// <summary>
        /// Builds an adjacency map from each foreign key's declaring table to the table its key
        /// references. A table with two foreign keys to the same table lists that table twice,
        /// which the visited set below absorbs.
        /// </summary>
        private Dictionary<string, List<string>> ExtractDependencies(Microsoft.EntityFrameworkCore.DbContext context)
        {
            var dependencies = new Dictionary<string, List<string>>();

            var foreignKeys = context.Model.GetEntityTypes()
                .SelectMany(e => e.GetForeignKeys());

            foreach (var fk in foreignKeys)
            {
                var dependentTable = fk.PrincipalEntityType.GetTableName(); // The table being referenced
                var principalTable = fk.DeclaringEntityType.GetTableName(); // The table with the foreign key

                if (!dependencies.ContainsKey(principalTable)) dependencies[principalTable] = new List<string>();

                dependencies[principalTable].Add(dependentTable);
            }

            return dependencies;
        }

        /// <summary>
        /// A depth-first post-order adds each table only after every table it references: Orders
        /// referencing Customers yields Customers, then Orders. Only declaring tables are roots,
        /// but referenced tables are added when reached.
        /// </summary>
        private List<string> TopologicalSort(Dictionary<string, List<string>> dependencies)
        {
            var sorted = new List<string>();
            var visited = new HashSet<string>();

            foreach (var table in dependencies.Keys)
            {
                TopologicalSortUtil(table, visited, sorted, dependencies);
            }

            return sorted;
        }

        private void TopologicalSortUtil(
            string table,
            HashSet<string> visited,
            List<string> sorted,
            Dictionary<string, List<string>> dependencies)
        {
            // Marking a table visited before recursing stops cycles and self-references from
            // recursing forever. The table still open in a cycle is added after the others reached
            // from it.
            if (visited.Contains(table)) return;

            visited.Add(table);

            if (dependencies.ContainsKey(table))
            {
                foreach (var dependency in dependencies[table])
                {
                    TopologicalSortUtil(dependency, visited, sorted, dependencies);
                }
            }

            sorted.Add(table);
        }

        /// <summary>
        /// Reads an entire table with SELECT * through the context's own connection. Each row comes
        /// back as an ExpandoObject keyed by column name, with database nulls turned into null.
        /// </summary>
        private async Task<List<dynamic>> FetchTableDataAsync(ConnectorDbContextBase dbContext,
            string tableName)
        {
            await using var command = dbContext.Database.GetDbConnection().CreateCommand();

            // The name is wrapped in double quotes with any inner quotes doubled, as standard SQL
            // identifier quoting requires.
            command.CommandText = $"SELECT * FROM \"{tableName.Replace("\"", "\"\"")}\"";

            // The connection is opened through EF so the context keeps managing it, and the
            // command was created from that same connection.
            await dbContext.Database.OpenConnectionAsync();

            await using var result = await command.ExecuteReaderAsync();

            var entities = new List<dynamic>();

            while (await result.ReadAsync())
            {
                IDictionary<string, object?> row = new System.Dynamic.ExpandoObject();

                for (var i = 0; i < result.FieldCount; i++)
                {
                    row[result.GetName(i)] = result.IsDBNull(i) ? null : result.GetValue(i);
                }

                entities.Add(row);
            }

            return entities;
        }

        /// <summary>
        /// Disposes both toolkits once; later calls do nothing because isDisposed is set after the
        /// first call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (isDisposed) return;

            if (disposing)
            {
                sourceDbToolkit?.Dispose();
                targetDbToolkit?.Dispose();
            }

            isDisposed = true;
        }
    }
}
