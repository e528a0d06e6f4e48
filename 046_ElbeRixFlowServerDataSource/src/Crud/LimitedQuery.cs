/*
 * Holds a table, a filter, an ordering, a row limit and a row offset, and passes all of them to
 * the table's Query only when the rows are read.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// An ordered query restricted to one page of rows.
    /// </summary>
    internal class LimitedQuery<T> : IQueryBuilder<T>
    {
        private readonly CrudTable<T> _table;
        private readonly SearchPredicate _predicate;
        private readonly OrderByClause _order;
        private readonly int _limit;
        private readonly int _offset;

        public LimitedQuery(CrudTable<T> table, SearchPredicate predicate, OrderByClause order, int limit, int offset)
        {
            _table = table;
            _predicate = predicate;
            _order = order;
            _limit = limit;
            _offset = offset;
        }

        /// <summary>
        /// Each call asks the table again, and nothing is cached here.
        /// </summary>
        public IEnumerable<T> QueryAll()
        {
            return _table.Query(_predicate, _order, _limit, _offset);
        }
    }
}
