/*
 * Implements ICrudConnection over a BorrowedSqlite SQLiteConnection. Table creation, drops,
 * inserts and transactions go straight to the connection. Queries, counts, deletes and updates are
 * first turned into SQL text plus separate parameter inputs by SqliteQueryBuilder, which uses
 * TableNameFactory to map entity types to table names, and are then run on the connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BorrowedSqlite;
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    internal class SqliteCrudConnection : ICrudConnection
    {
        /// <summary>
        /// SqliteCrudStore passes the attribute analyst's GetTableName here, so table names are
        /// derived from the entity type.
        /// </summary>
        public SqliteCrudConnection(SQLiteConnection connection, Func<Type, string> tableNameFactory)
        {
            Connection = connection;
            TableNameFactory = tableNameFactory;
        }

        public SQLiteConnection Connection { get; }

        public Func<Type, string> TableNameFactory { get; }

        public void CreateTable<T>() where T : new()
        {
            Connection.CreateTable<T>();
        }

        public void DropTable<T>() where T : new()
        {
            Connection.DropTable<T>();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }

        public void InTransaction(Action action)
        {
            Connection.RunInTransaction(action);
        }

        public IEnumerable<JointRow<TOuter, TInner>> QueryWithInnerJoin<TOuter, TInner>(SearchPredicate outerFilter, SearchPredicate innerFilter, JoinCondition joinCondition)
        {
            var joinClause = new SqliteQueryBuilder().BuildSelectQueryWithJoin(GetTableName<TOuter>(), GetTableName<TInner>(), outerFilter, innerFilter, joinCondition, TableNameFactory);
            throw new NotImplementedException();
        }

        public IEnumerable<T> Query<T>(SearchPredicate filter, OrderByClause orderBy, int? limit, int? skip)
        {
            var (query, inputs) = new SqliteQueryBuilder().BuildSelectQuery(filter, typeof(T), TableNameFactory, orderBy, limit, skip);
            queryCounter.AddOrUpdate(query, 0, (_,x) => x + 1);

            var command = Connection.CreateCommand(query, inputs);
            // The enumerable from ExecuteDeferredQuery is returned as is, not copied into a list
            // here; GroupCount, by contrast, calls ToArray.
            return command.ExecuteDeferredQuery<T>();
        }

        public IEnumerable<TField> Query<T, TField>(SearchPredicate filter, OrderByClause orderBy, string fieldToSelect, bool distinct, int? limit, int? skip)
        {
            // The builder selects a single column, optionally distinct; each row is read into a
            // SingleValue wrapper and its Value__ is unwrapped below.
            var (query, inputs) = new SqliteQueryBuilder().BuildSelectFieldQuery(filter, orderBy, fieldToSelect, distinct, typeof(T), TableNameFactory, limit, skip);

            var command = Connection.CreateCommand(query, inputs);
            var rows = command.ExecuteDeferredQuery<SingleValue<TField>>();
            // Select is lazy, so rows are unwrapped only as the caller enumerates them.
            return rows.Select(v => v.Value__);
        }

        static ConcurrentDictionary<string, int> queryCounter = new ConcurrentDictionary<string, int>();

        public int Count<T>(SearchPredicate filter)
        {
            var (query, inputs) = new SqliteQueryBuilder().BuildSelectCountQuery(filter, typeof(T), TableNameFactory);

            // Reads the single value returned by the count query as an int.
            return Connection.ExecuteScalar<int>(query, inputs);
        }

        public IReadOnlyCollection<KeyValuePair<TKey, int>> GroupCount<T, TKey>(string groupKey, SearchPredicate filter)
        {
            var (query, inputs) = new SqliteQueryBuilder().BuildSelectGroupCountQuery(groupKey, filter, typeof(T), TableNameFactory);

            var command = Connection.CreateCommand(query, inputs);
            // Each result row carries the group's key in GroupKey__ and its row count in Count__.
            var rows = command.ExecuteDeferredQuery<GroupCount<TKey>>();

            // ToArray reads every group now, so the returned collection no longer depends on the
            // query.
            return rows.Select(group => new KeyValuePair<TKey, int>(group.GroupKey__, group.Count__)).ToArray();
        }

        public void Insert<T>(T item)
        {
            Connection.Insert(item);
        }

        public void InsertMany<T>(IEnumerable<T> items)
        {
            Connection.InsertAll(items);
        }

        public void InsertOrReplace<T>(T item)
        {
            Connection.InsertOrReplace(item);
        }

        public void InsertOrReplaceMany<T>(IEnumerable<T> items)
        {
            // Runs the whole loop in one transaction rather than one write per item; each item is
            // inserted or, if its key already exists, replaced.
            InTransaction(() =>
            {
                foreach (var item in items)
                {
                    InsertOrReplace(item);
                }
            });
        }

        public void Delete<T>(SearchPredicate filter)
        {
            // The filter values travel to Execute as separate inputs rather than inside the
            // statement text.
            var (query, inputs) = new SqliteQueryBuilder().BuildDeleteStatement(filter, typeof(T), TableNameFactory);
            Connection.Execute(query, inputs);
        }

        public void Update<T>(SearchPredicate filter, UpdateInstruction updateInstruction)
        {
            // Same pattern as Delete: the builder returns the UPDATE text with its inputs, built
            // from the instruction and the filter.
            var (query, inputs) = new SqliteQueryBuilder().BuildUpdateStatement(updateInstruction, filter, typeof(T), TableNameFactory);
            Connection.Execute(query, inputs);
        }

        private string GetTableName<T>()
        {
            return TableNameFactory(typeof(T));
        }
    }
}
