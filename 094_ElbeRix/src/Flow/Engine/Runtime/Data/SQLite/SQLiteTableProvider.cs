/*
 * Stores table rows in a SQLite database file whose location the treasurer gives for a treasure.
 * FromReader copies every row of a reader into a new table, choosing real or varchar columns from
 * the first row, and returns a provider over it. The GetReader overloads build select statements,
 * optionally with a where and order by clause translated from expressions, and each opens its own
 * connection that the returned reader then owns. Pack and the packing constructor carry the
 * treasure, row schema and table name so the provider can be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Packed;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostics;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Peripher.Common;
using ElbeRix.Framework.Platform;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite
{
    public class SQLiteTableProvider : IFilterableTableTrinketDataProvider
    {
#pragma warning disable 1591 // xmldoc warning suppression
        internal const string DEFAULT_TABLE_NAME = "data_table";
#pragma warning restore 1591 // xmldoc warning suppression
        ISQLitePlatform _platform;
        string _tableName;
        IComplexContents _rowType;
        Treasure _treasure;
        ITreasurer _treasurer;

        /// <summary>
        /// True only when every member is simple; a row type with no members also passes, since All
        /// on an empty sequence is true.
        /// </summary>
        public static bool IsSupported(IComplexContents rowType)
        {
            // real / varchar only supported values
            return rowType.Members.Values.All(m => m.IsSimple());
        }
        public SQLiteTableProvider(ISQLitePlatform platform, ITreasurer treasurer, Treasure treasure, string tableName, IComplexContents rowType)
        {
            _platform = platform;
            _treasure = treasure;
            _treasurer = treasurer;
            _tableName = tableName;
            _rowType = rowType;
        }
        public SQLiteTableProvider(ISQLitePlatform platform, ITreasurer treasurer, Treasure treasure, IComplexContents rowType) : this(platform, treasurer, treasure, DEFAULT_TABLE_NAME, rowType)
        {
            
        }

        /// <summary>
        /// Creates a treasure with a fresh GUID for the new database file and hands it to the other
        /// overload.
        /// </summary>
        public static ITableTrinketDataProvider FromReader(ITableTrinketReader reader, IComplexContents rowType, ITreasurer treasurer, ISQLitePlatform platfom)
        {
            Treasure treasure = new Treasure(Guid.NewGuid());
            string pathOrName = treasurer.GetDiskPath(treasure, forNet: true);

            return FromReader(reader, rowType, platfom, treasurer, treasure);
        }
        
        public static ITableTrinketDataProvider FromReader(ITableTrinketReader reader, IComplexContents rowType, ISQLitePlatform platfom, ITreasurer treasurer, Treasure treasure)
        {
            using (ISQLiteConnection connection = platfom.Connect(treasurer.GetDiskPath(treasure, forNet: true)))
            {
                // Advances to the first row, which the schema step reads; with no rows no SQLite
                // table is created and an empty table's provider is returned instead.
                if (!reader.Read())
                {
                    return TableTrinket.Empty(rowType.Members.Keys).Provider;
                }

                HashSet<string> numericColumns;

                { // Create the table schema
                
                    // Column types come from the first row only: a member whose first value is
                    // numeric becomes real, and later rows are forced to numbers at insert time.
                    numericColumns = new HashSet<string>(rowType.Members.Keys.Where(k => TrinketExtensions.IsNumeric(reader[k])));
                    // Columns get a leading underscore, so member Price with a numeric first value
                    // is declared as "_Price real".
                    var columnDeclarationStatements = rowType.Members.Keys.Select(k => string.Format("_{0} {1}", k, numericColumns.Contains(k) ? "real" : "varchar")).ToList();

                    // With "if not exists", an existing table of this name in the file is kept and
                    // the rows below are appended to it.
                    string sql = "create table if not exists \"{0}\" ({1})".FormatWith(DEFAULT_TABLE_NAME, string.Join(", ", columnDeclarationStatements.ToArray()));

                    using (var createCommand = connection.CreateCommand(sql))
                    {
                        createCommand.ExecuteNonQuery();
                    }
                }

                // All inserts run in one transaction and are committed together after the last
                // row.
                using (var transaction = connection.BeginTransaction())
                {
                    var names = rowType.Members.Keys.ToArray();

                    var columns = string.Join(",", (names.Select(f => ":" + f)).ToArray());
                    var traits = string.Join(",", (names.Select(k => string.Format("_{0}", k))).ToArray());

                    // For members a and b this gives "insert into data_table (_a,_b) values
                    // (:a,:b)".
                    var insert = string.Format("insert into {0} ({1}) values ({2})", DEFAULT_TABLE_NAME, traits, columns);

                    // A do-while, because the first row was already read above and must be
                    // inserted before the next Read.
                    do
                    {
                        using (var command = connection.CreateCommand(insert))
                        {
                            foreach (var name in names)
                            {
                                // Numeric columns receive the converted number, all others the
                                // value's string text.
                                command.AddParameter(name, numericColumns.Contains(name) ? (object)TrinketConvert.Convert<NumericTrinket>(reader[name]).Value : reader[name].ToString());
                            }
                            command.ExecuteNonQuery();
                        }
                    } while (reader.Read());
                    transaction.Commit();
                }
            }
            
            return new SQLiteTableProvider(platfom, treasurer, treasure, DEFAULT_TABLE_NAME, rowType);
        }

        public IEnumerable<string> FieldNames { get { return _rowType.Members.Keys; } }
        /// <summary>
        /// Lazily yields this provider's own treasure first, then opens a reader and yields the
        /// treasures it reports; the reader is disposed when enumeration finishes or is abandoned.
        /// </summary>
        public IEnumerable<Treasure> FindTreasures()
        {
            yield return _treasure;

            using (ITableTrinketReader reader = GetReader())
            {
                foreach (var treasure in reader.FindTreasures())
                {
                    yield return treasure;
                }
            }
        }
        
        /// <summary>
        /// Opens a fresh connection for each call and counts rows with count(*).
        /// </summary>
        public int GetCardinality()
        {
            var cardinalityQuery = string.Format("select count(*) from {0}", _tableName);

            using (ISQLiteConnection connection = _platform.Connect(_treasurer.GetDiskPath(_treasure)))
            {
                using (ISQLiteCommand cardinalityCommand = connection.CreateCommand(cardinalityQuery))
                { 
                    return cardinalityCommand.ExecuteScalar<int>();
                }
            }
        }

        /// <summary>
        /// The connection, command and SQL reader are not disposed here; they pass to the returned
        /// reader, so the caller must dispose that reader to release them.
        /// </summary>
        ITableTrinketReader GetReader(string query)
        {
            var connection = _platform.Connect(_treasurer.GetDiskPath(_treasure));
            var command = connection.CreateCommand(query);
            var sqlReader = command.ExecuteQuery();
            return new SQLiteTableTrinketReader(connection, command, sqlReader);
        }

        public ITableTrinketReader GetReader()
        {
            var query = string.Format("select * from {0}", _tableName);
            return GetReader(query);
        }

        public ITableTrinketReader GetReader(ICanBeEvaluated filter, IExpressionScope scope, bool exclude, IEnumerable<IOrderByClause> orderByClauses)
        {
            var translator = new SQLiteExpressionTranslator(_rowType);
            var sqlFilter = filter.Translate<string>(translator, scope);

            var query = string.Format("select * from {0}", _tableName);

            // A null or empty translated filter adds no where clause, even with exclude set;
            // otherwise exclude wraps it as "where not (F)".
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                if (exclude)
                    query += string.Format(" where not ({0})", sqlFilter);
                else
                    query += string.Format(" where {0}", sqlFilter);
            }

            { // order by clause
                bool first = true;
                // Clauses are joined in the given order, so A descending then B ascending gives "
                // order by A desc, B asc"; an empty list adds nothing.
                foreach (var clause in orderByClauses)
                {
                    if (first)
                    {
                        query += " order by ";
                        first = false;
                    }
                    else query += ", ";

                    query += clause.Evaluator.Translate<string>(translator, scope) + (clause.Descending ? " desc" : " asc");
                }
            }
            
            return GetReader(query);
        }

        public bool SupportsOrdering { get { return true; } }
        /// <summary>
        /// Rows are reachable only by reading forward, so TrinketsAt below yields nothing for any
        /// index.
        /// </summary>
        public bool SupportsRandomAccess()
        {
            return false;
        }

        public IEnumerable<Trinket> TrinketsAt(int index)
        {
            yield break;
        }

        /// <summary>
        /// Keeps the treasure, the row schema as a string, and the table name, which the packing
        /// constructor below reads back.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSQLiteTableProvider
            {
                Treasure = packingContext.Pack(_treasure),
                RowSchema = (PackedString)VariableSchema.Create(_rowType.Members.Values),
                TableName = (PackedString)_tableName,
            };
        }

        public bool CanUseFilter(ICanBeEvaluated filter, IExpressionScope scope)
        {
            return filter.CanTranslate<string>(new SQLiteExpressionTranslator(_rowType), scope);
        }

        /// <summary>
        /// A new translator is made per clause; an empty clause list returns true.
        /// </summary>
        public bool CanUseOrderBy(IEnumerable<IOrderByClause> orderByClauses, IExpressionScope scope)
        {
            return orderByClauses.All(c => c.Evaluator.CanTranslate<string>(new SQLiteExpressionTranslator(_rowType), scope));
        }

        /// <summary>
        /// Platform and treasurer are taken from the packing context, so both must be available
        /// there before unpacking; the schema string is parsed back into a row type.
        /// </summary>
        public SQLiteTableProvider(PackedSQLiteTableProvider packed, PackingContext context) : this(
            context.Peek<ISQLitePlatform>(),
            context.Peek<ITreasurer>(),
            context.Unpack<Treasure>(packed.Treasure),
            (string)packed.TableName,
            new DirectComplexContents(VariableSchema.Parse((string)packed.RowSchema)))
        { }
    }
}
