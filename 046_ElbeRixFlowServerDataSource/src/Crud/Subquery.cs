/*
 * Describes a nested single-column query: the row type, predicate, ordering, selected field,
 * distinct flag, and optional limit and offset. The generic subclass only fills RowType from its
 * type argument.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class Subquery
    {
        public Subquery(Type rowType, SearchPredicate predicate, OrderByClause order, string selectField, bool distinct, int? limit, int? offset)
        {
            RowType = rowType;
            Predicate = predicate;
            Order = order;
            SelectField = selectField;
            Distinct = distinct;
            Limit = limit;
            Offset = offset;
        }

        public Type RowType { get; }
        public SearchPredicate Predicate { get; }
        public OrderByClause Order { get; }
        public string SelectField { get; }
        public bool Distinct { get; }
        /// <summary>
        /// Null when no offset was given; Limit likewise.
        /// </summary>
        public int? Offset { get; }
        public int? Limit { get; }
    }

    /// <summary>
    /// Sets RowType to typeof(T), so callers do not pass the Type themselves.
    /// </summary>
    public class Subquery<T> : Subquery
    {
        public Subquery(SearchPredicate searchPredicate, OrderByClause order, string selectField, bool distinct, int? limit, int? offset)
            : base(typeof(T), searchPredicate, order, selectField, distinct, limit, offset)
        {
        }
    }
}
