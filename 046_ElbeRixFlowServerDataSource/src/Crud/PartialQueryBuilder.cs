using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// A query waiting for the comparison on one field; each comparison adds the filter with the
    /// relation fixed earlier and returns the completed builder. Values are turned into field
    /// values by the converter given on creation.
    /// </summary>
    internal struct PartialQueryBuilder<T, TField>
    {
        private readonly CrudTable<T> _table;
        private readonly string _fieldName;
        private readonly LogicalRelation _relation;
        private readonly SearchPredicate _predicate;
        private readonly Func<TField, FieldValue> _toFieldValue;

        public PartialQueryBuilder(CrudTable<T> table, string fieldName, LogicalRelation relation, SearchPredicate predicate, Func<TField, FieldValue> toFieldValue)
        {
            _table = table;
            _fieldName = fieldName;
            _relation = relation;
            _predicate = predicate;
            _toFieldValue = toFieldValue;
        }

        public QueryBuilder<T> IsEqualTo(TField value)
        {
            return Compare(value, ComparisonOperator.Equal);
        }

        public QueryBuilder<T> IsNotEqualTo(TField value)
        {
            return Compare(value, ComparisonOperator.NotEqual);
        }

        public QueryBuilder<T> IsLessThan(TField value)
        {
            return Compare(value, ComparisonOperator.LessThan);
        }

        public QueryBuilder<T> IsGreaterThanOrEqual(TField value)
        {
            return Compare(value, ComparisonOperator.GreaterThanOrEqual);
        }

        /// <summary>
        /// An empty set matches no row.
        /// </summary>
        public QueryBuilder<T> IsEqualToAny(IEnumerable<TField> values)
        {
            return new QueryBuilder<T>(_table, _predicate.WithSetMembershipFilter(_fieldName, new FieldValueCollection(values.Select(_toFieldValue)), _relation));
        }

        public QueryBuilder<T> IsEqualToAny(params TField[] values)
        {
            return IsEqualToAny((IEnumerable<TField>)values);
        }

        /// <summary>
        /// Matches rows whose field is among the values the subquery selects; the subquery is built
        /// on a table of TInner over the same connection.
        /// </summary>
        public QueryBuilder<T> In<TInner>(Func<CrudTable<TInner>, SingleFieldQuery<TInner, TField>> subquery)
        {
            var query = subquery(_table.Other<TInner>());
            return In(query, null, null);
        }

        public QueryBuilder<T> In<TInner>(Func<CrudTable<TInner>, LimitedSingleFieldQuery<TInner, TField>> subquery)
        {
            var limited = subquery(_table.Other<TInner>());
            return In(limited.Query, limited.Limit, limited.Offset);
        }

        private QueryBuilder<T> In<TInner>(SingleFieldQuery<TInner, TField> query, int? limit, int? offset)
        {
            var sub = new Subquery<TInner>(query.Predicate, query.Order, query.SelectedFieldName, query.IsDistinct, limit, offset);
            return new QueryBuilder<T>(_table, _predicate.WithSubqueryMembershipFilter(_fieldName, sub, _relation));
        }

        private QueryBuilder<T> Compare(TField value, ComparisonOperator op)
        {
            return new QueryBuilder<T>(_table, _predicate.WithComparisonFilter(_fieldName, _toFieldValue(value), op, _relation));
        }
    }
}
