using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Server.DataSource.Util;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// The rows of type T reached through one connection; queries start with When or BeginQuery.
    /// The table does not own the connection.
    /// </summary>
    public class CrudTable<T>
    {
        public CrudTable(ICrudConnection connection)
        {
            Connection = connection;
        }

        private ICrudConnection Connection { get; }

        /// <summary>
        /// Starts a query with no filter, so it matches every row until filters are added.
        /// </summary>
        internal QueryBuilder<T> BeginQuery()
        {
            return new QueryBuilder<T>(this, SearchPredicate.Empty);
        }

        /// <summary>
        /// A table of another record type on the same connection, for subqueries.
        /// </summary>
        internal CrudTable<TOther> Other<TOther>()
        {
            return new CrudTable<TOther>(Connection);
        }

        public IEnumerable<T> QueryAll()
        {
            return Query(SearchPredicate.Empty, OrderByClause.Empty);
        }

        /// <summary>
        /// Asks for at most one row; which one comes back among several is up to the store.
        /// </summary>
        internal Maybe<T> QuerySingle()
        {
            return Query(SearchPredicate.Empty, OrderByClause.Empty, limit: 1).FirstOrNone();
        }

        public int Count()
        {
            return Count(SearchPredicate.Empty);
        }

        public List<TDomain> ConvertAll<TDomain>(Func<T, TDomain> convert)
        {
            return QueryAll().Select(convert).ToList();
        }

        public void DeleteAll()
        {
            Delete(SearchPredicate.Empty);
        }

        public void Insert(T item)
        {
            Connection.Insert(item);
        }

        public void InsertMany(IEnumerable<T> items)
        {
            Connection.InsertMany(items);
        }

        public void InsertOrReplace(T item)
        {
            Connection.InsertOrReplace(item);
        }

        public void InsertOrReplaceMany(IEnumerable<T> items)
        {
            Connection.InsertOrReplaceMany(items);
        }

        public void InTransaction(Action action)
        {
            Connection.InTransaction(action);
        }

        internal IEnumerable<T> Query(SearchPredicate predicate, OrderByClause order, int? limit = null, int? skip = null)
        {
            return Connection.Query<T>(predicate, order, limit, skip);
        }

        internal IEnumerable<TField> Query<TField>(SearchPredicate predicate, OrderByClause order, string fieldName, bool distinct, int? limit = null, int? offset = null)
        {
            return Connection.Query<T, TField>(predicate, order, fieldName, distinct, limit, offset);
        }

        internal int Count(SearchPredicate predicate)
        {
            return Connection.Count<T>(predicate);
        }

        internal IReadOnlyCollection<KeyValuePair<TKey, int>> GroupCount<TKey>(string groupKey, SearchPredicate predicate)
        {
            return Connection.GroupCount<T, TKey>(groupKey, predicate);
        }

        internal void Delete(SearchPredicate predicate)
        {
            Connection.Delete<T>(predicate);
        }

        internal void Update(SearchPredicate predicate, UpdateInstruction updateInstruction)
        {
            Connection.Update<T>(predicate, updateInstruction);
        }
    }
}
