/*
 * Keeps one open connection alive for the life of the store, because an in-memory SQLite database
 * exists only while its connection is open. Connect hands out a new NoDisposeConnection each time.
 * Each wrapper forwards every operation to the same shared connection but ignores Dispose, so
 * callers that dispose connections after use do not close it. Only disposing the store itself
 * closes the shared connection.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    public class InMemorySqliteCrudStore : ICrudStore
    {
        /// <summary>
        /// Created by SqliteCrudStore.InMemory with a connection already opened on the memory
        /// database.
        /// </summary>
        internal InMemorySqliteCrudStore(ICrudConnection connection)
        {
            Connection = connection;
        }

        public ICrudConnection Connection { get; }

        /// <summary>
        /// All wrappers returned here share one connection, so they see the same tables, data and
        /// transactions.
        /// </summary>
        public ICrudConnection Connect()
        {
            return new NoDisposeConnection(Connection);
        }

        /// <summary>
        /// Closes the shared connection; wrappers handed out earlier then forward to a disposed
        /// connection, and the in-memory data is gone.
        /// </summary>
        public void Dispose()
        {
            Connection.Dispose();
        }

        private class NoDisposeConnection : ICrudConnection
        {
            public NoDisposeConnection(ICrudConnection inner)
            {
                Inner = inner;
            }

            /// <summary>
            /// The shared connection that every method below forwards to unchanged.
            /// </summary>
            public ICrudConnection Inner { get; }

            public int Count<T>(SearchPredicate filter)
            {
                return Inner.Count<T>(filter);
            }

            public void CreateTable<T>() where T : new()
            {
                Inner.CreateTable<T>();
            }

            public void Delete<T>(SearchPredicate filter)
            {
                Inner.Delete<T>(filter);
            }

            /// <summary>
            /// Does nothing, so disposing a handed-out connection leaves the shared one, and the
            /// in-memory data in it, intact.
            /// </summary>
            public void Dispose()
            {
            }

            public void DropTable<T>() where T : new()
            {
                Inner.DropTable<T>();
            }

            public IReadOnlyCollection<KeyValuePair<TKey, int>> GroupCount<T, TKey>(string groupKey, SearchPredicate filter)
            {
                return Inner.GroupCount<T, TKey>(groupKey, filter);
            }

            public void Insert<T>(T item)
            {
                Inner.Insert(item);
            }

            public void InsertMany<T>(IEnumerable<T> items)
            {
                Inner.InsertMany(items);
            }

            public void InsertOrReplace<T>(T item)
            {
                Inner.InsertOrReplace(item);
            }

            public void InsertOrReplaceMany<T>(IEnumerable<T> items)
            {
                Inner.InsertOrReplaceMany(items);
            }

            public void InTransaction(Action action)
            {
                Inner.InTransaction(action);
            }

            public IEnumerable<T> Query<T>(SearchPredicate filter, OrderByClause orderBy, int? limit, int? skip)
            {
                return Inner.Query<T>(filter, orderBy, limit, skip);
            }

            public IEnumerable<TField> Query<T, TField>(SearchPredicate filter, OrderByClause orderBy, string fieldToSelect, bool distinct, int? limit, int? skip)
            {
                return Inner.Query<T, TField>(filter, orderBy, fieldToSelect, distinct, limit, skip);
            }

            public IEnumerable<JointRow<TOuter, TInner>> QueryWithInnerJoin<TOuter, TInner>(SearchPredicate outerFilter, SearchPredicate innerFilter, JoinCondition joinCondition)
            {
                return Inner.QueryWithInnerJoin<TOuter, TInner>(outerFilter, innerFilter, joinCondition);
            }

            public void Update<T>(SearchPredicate filter, UpdateInstruction updateInstruction)
            {
                Inner.Update<T>(filter, updateInstruction);
            }
        }
    }
}
