/*
 * Carries a table, a filter and a sort clause as a value. ThenBy, Column and Page each build a new
 * object from these, and the QueryAll overloads hand them to the table's Query. The fields are
 * readonly, so a builder is not changed after creation, and one partly built query can be
 * continued in several ways.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ElbeRix.Flow.Server.DataSource.Util;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// A query with its ordering; ThenBy returns a new builder with one more sort column.
    /// </summary>
    internal struct OrderByBuilder<T> : IQueryBuilder<T>
    {
        private readonly CrudTable<T> _table;
        private readonly SearchPredicate _predicate;
        private readonly OrderByClause _order;

        public OrderByBuilder(CrudTable<T> table, SearchPredicate predicate, OrderByClause order)
        {
            _table = table;
            _predicate = predicate;
            _order = order;
        }

        public OrderByBuilder<T> ThenBy<TProp>(Expression<Func<T, TProp>> propertyExpr, SortDirection direction)
        {
            // Add appends, so columns sort in call order: ThenBy(a).ThenBy(b) sorts by a, then by
            // b among rows with equal a. Any direction other than Ascending becomes descending.
            return new OrderByBuilder<T>(_table, _predicate, _order.Add(ExpressionHelper.GetPropertyName(propertyExpr), direction == SortDirection.Ascending));
        }

        /// <summary>
        /// Projects one column, keeping the ordering.
        /// </summary>
        public SingleFieldQuery<T, TField> Column<TField>(Expression<Func<T, TField>> propertyExpression)
        {
            // false: duplicate values in the column are kept, not made distinct.
            return new SingleFieldQuery<T, TField>(_table, _predicate, _order, ExpressionHelper.GetPropertyName(propertyExpression), false);
        }

        /// <summary>
        /// Offset counts rows, not pages.
        /// </summary>
        public LimitedQuery<T> Page(int limit, int offset)
        {
            return new LimitedQuery<T>(_table, _predicate, _order, limit, offset);
        }

        public IEnumerable<T> QueryAll()
        {
            return _table.Query(_predicate, _order);
        }

        /// <summary>
        /// Fetches the same rows as Page(limit, offset).QueryAll(), but at once and without
        /// building a LimitedQuery.
        /// </summary>
        public IEnumerable<T> QueryAll(int limit, int offset)
        {
            return _table.Query(_predicate, _order, limit, offset);
        }
    }
}
