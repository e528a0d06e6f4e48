/*
 * Exposes a table stored in an SQLite database file as a table data provider that can filter and
 * order rows. The static FromReader path copies every row of any table reader into a table named
 * "data_table" in the file the treasurer resolves for a treasure, then wraps that file in a new
 * provider. Each read opens its own connection: the row count is fetched lazily through LazyAsync,
 * and each reader owns its connection and command until disposed. Filters and order-by clauses are
 * turned into SQL text by an expression translator built from the row type, and Pack plus the
 * packed constructor round-trip the treasure, schema and table name.
 */
using Client.Glossary;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Packed;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite
{
    public class SQLiteTableProvider : IFilterableTableTrinketDataProvider, ITypeConvertable
    {
        public const string DEFAULT_TABLE_NAME = "data_table";

        /// <summary>
        /// Each member becomes one flat column, so every member must be simple; a row type with no
        /// members passes because All over an empty set is true.
        /// </summary>
        public static bool IsSupported(IComplexContents rowType)
        {
            return rowType.Members.Values.All(m => m.IsSimple());
        }

        public SQLiteTableProvider(ISQLitePlatform platform, ITreasurer treasurer, Treasure treasure, string tableName, IComplexContents rowType)
        {
            // Wraps GetNumberOfRows in LazyAsync so the count query runs on demand from
            // GetCardinality rather than in the constructor.
            _cardinality = new LazyAsync<int>(GetNumberOfRows);

            _platform = platform;
            _treasure = treasure;
            _treasurer = treasurer;
            _tableName = tableName;
            _rowType = rowType;
        }

        public SQLiteTableProvider(ISQLitePlatform platform, ITreasurer treasurer, Treasure treasure, IComplexContents rowType) 
            : this(platform, treasurer, treasure, DEFAULT_TABLE_NAME, rowType)
        {
        }

        public static async Task<ITableTrinketDataProvider> FromReader(ITableTrinketReader reader, IComplexContents rowType, ITreasurer treasurer, ISQLitePlatform platform)
        {
            // Each call creates a treasure with a random Guid id, so every import gets its own
            // treasure and the disk path the treasurer assigns to it.
            var treasure = new Treasure(new TreasureId(System.Guid.NewGuid()));
            return await FromReader(reader, rowType, platform, treasurer, treasure);
        }

        public static async Task<ITableTrinketDataProvider> FromReader(ITableTrinketReader reader, IComplexContents rowType, ISQLitePlatform platform, ITreasurer treasurer, Treasure treasure)
        {
            // This write path passes true to GetDiskPath, while GetNumberOfRows and GetReader pass
            // false.
            using (var connection = await platform.Connect(await treasurer.GetDiskPath(treasure, true)))
            {
                // The first row is read before any table exists because column types are inferred
                // from it; an empty reader yields an in-memory empty table provider and creates no
                // table.
                if (!await reader.Read())
                {
                    return TableTrinket.Empty(rowType.Members.Keys).Provider;
                }

                // Column types come from the first row only: a field whose first value is numeric
                // becomes decimal(10,5) and any other becomes varchar, and later rows are
                // converted to match.
                var numericColumns = new HashSet<string>(rowType.Members.Keys.Where(k => reader[k].IsNumeric()));

                // Columns get a leading underscore while parameters keep the bare name, e.g.
                // member Price becomes column _Price bound from parameter :Price.
                var columnDefinitions = rowType.Members.Keys.Select(k => "_" + k + " " + (numericColumns.Contains(k) ? "decimal(10,5)" : "varchar")).ToList();
                // With "if not exists", a file that already holds data_table keeps its existing
                // columns and the rows are appended.
                var createQuery = "create table if not exists \"" + DEFAULT_TABLE_NAME + "\" (" + string.Join(", ", columnDefinitions.ToArray()) + ")";

                string query;

                query = createQuery;
                var c1 = connection.CreateCommand(query);
                c1.ExecuteNonQuery();
                c1.Dispose();

                var transaction = connection.BeginTransaction();

                var fields = rowType.Members.Keys.ToArray();

                var paramList = string.Join(",", fields.Select(f => ":" + f).ToArray());
                var columnList = string.Join(",", fields.Select(k => "_" + k).ToArray());

                query = "insert into " + DEFAULT_TABLE_NAME + " (" + columnList + ") values (" + paramList + ")";

                // A do-while is needed because the emptiness check already consumed the first row;
                // a plain while loop would skip it.
                do
                {
                    using (var c2 = connection.CreateCommand(query))
                    {
                        foreach (var field in fields)
                        {
                            // Numeric columns receive the value produced by
                            // TrinketConvert.ConvertToNumericTrinket, all others the trinket's
                            // string form.
                            c2.AddParameter(field, numericColumns.Contains(field) ? TrinketConvert.ConvertToNumericTrinket(reader[field]).Value : reader[field].ToString());
                        }
                        c2.ExecuteNonQuery();
                    }
                }
                while (await reader.Read());

                transaction.Commit();
                transaction.Dispose();
            }

            // The provider always uses DEFAULT_TABLE_NAME, the table just filled.
            return new SQLiteTableProvider(platform, treasurer, treasure, DEFAULT_TABLE_NAME, rowType);
        }

        public IEnumerable<string> FieldNames
        {
            get { return _rowType.Members.Keys; }
        }

        public string TableName
        {
            get { return _tableName; }
        }

        public IEnumerable<WorkflowVariable> RowSchema 
        {
            get { return _rowType.Members.Values; }
        }

        /// <summary>
        /// The provider's own database treasure comes first, followed by any treasures reported by
        /// a full-table reader over the rows.
        /// </summary>
        public async IAsyncEnumerable<Treasure> FindTreasures()
        {
            yield return _treasure;

            using (var reader = await GetReader())
            {
                await foreach (var treasure in reader.FindTreasures())
                {
                    yield return treasure;
                }
            }
        }

        public async ValueTask<int> GetCardinality()
        {
            return await _cardinality.Value;
        }

        /// <summary>
        /// Opens a separate connection for the count and converts the scalar result to int.
        /// </summary>
        private async Task<int> GetNumberOfRows()
        {
            var query = "select count(*) from " + _tableName;
            using (var connection = await _platform.Connect(await _treasurer.GetDiskPath(_treasure, false)))
            using (var command = connection.CreateCommand(query))
            {
                return System.Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private async Task<ITableTrinketReader> GetReader(string query)
        {
            // The reader (which gets returned) must take care of disposing the connection once it is done
            var connection = await _platform.Connect(await _treasurer.GetDiskPath(_treasure, false));
            // The connection, command and query reader are all handed to SQLiteTableTrinketReader,
            // which disposes them together, so the caller must dispose the returned reader.
            var command = connection.CreateCommand(query);
            var reader = command.ExecuteQuery();
            return new SQLiteTableTrinketReader(connection, command, reader);
        }

        public async ValueTask<ITableTrinketReader> GetReader()
        {
            string query;

            query = "select * from " + _tableName;

            return await GetReader(query);
        }

        /// <summary>
        /// With filter text C, exclude true and one descending clause translating to D, the query
        /// becomes "select * from T where not (C) order by D desc".
        /// </summary>
        public async Task<ITableTrinketReader> GetReader(ICanBeEvaluated filter, IExpressionScope scope, bool exclude, IEnumerable<IOrderByClause> orderByClauses)
        {
            var translator = new SQLiteExpressionTranslator(_rowType);
            var filterCondition = await filter.Translate<string>(translator, scope);

            var query = "select * from " + _tableName;
            // An empty translation adds no where clause, so exclude then has no effect and every
            // row is returned.
            if (!string.IsNullOrEmpty(filterCondition))
            {
                if (exclude)
                {
                    query = query + " where not (" + filterCondition + ")";
                }
                else
                {
                    query = query + " where " + filterCondition;
                }
            }

            // The first flag writes "order by" once before the first clause and a comma before
            // each later one; with no clauses no ordering is added.
            var first = true;
            foreach (var clause in orderByClauses)
            {
                if (first)
                {
                    query += " order by ";
                    first = false;
                }
                else
                {
                    query += ", ";
                }

                query += await clause.Evaluator.Translate<string>(translator, scope) + (clause.Descending ? " desc" : " asc");
            }

            return await GetReader(query);
        }

        public bool SupportsOrdering
        {
            get { return true; }
        }

        /// <summary>
        /// Rows are reached only through sequential readers; TrinketsAt returns an empty sequence
        /// for any index.
        /// </summary>
        public bool SupportsRandomAccess()
        {
            return false;
        }

        public ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
        {
            return new ValueTask<IEnumerable<Trinket>>(Enumerable.Empty<Trinket>());
        }

        /// <summary>
        /// The packed form stores the treasure, the row schema as text and the table name; the
        /// constructor taking PackedSQLiteTableProvider reverses this.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSQLiteTableProvider
            {
                Treasure = packingContext.Pack(_treasure),
                RowSchema = (PackedString)VariableSchema.Create(_rowType.Members.Values),
                TableName = (PackedString)_tableName
            };
        }

        public Task<bool> CanUseFilter(ICanBeEvaluated filter, IExpressionScope scope)
        {
            // Checks translation with the same translator type that GetReader uses for the filter.
            return filter.CanTranslate<string>(new SQLiteExpressionTranslator(_rowType), scope);
        }

        public async Task<bool> CanUseOrderBy(IEnumerable<IOrderByClause> orderByClauses, IExpressionScope scope)
        {
            // Each clause is checked with its own translator, and the result is true only when
            // every clause can be translated; an empty clause list gives true.
            return (await orderByClauses.SelectAsync(c => c.Evaluator.CanTranslate<string>(new SQLiteExpressionTranslator(_rowType), scope))).All(c => c);
        }

        /// <summary>
        /// Platform and treasurer are taken from the packing context, and the row type is rebuilt
        /// by parsing the stored schema text.
        /// </summary>
        public SQLiteTableProvider(PackedSQLiteTableProvider packed, PackingContext context) :
            this(context.Peek<ISQLitePlatform>(), context.Peek<ITreasurer>(), context.Unpack<Treasure>(packed.Treasure), (string)packed.TableName, new DirectComplexContents(VariableSchema.Parse((string)packed.RowSchema)))
        {
        }

        private readonly ISQLitePlatform _platform;
        private readonly string _tableName;
        private readonly IComplexContents _rowType;
        private readonly Treasure _treasure;
        private readonly ITreasurer _treasurer;
        private readonly LazyAsync<int> _cardinality;
    }
}
