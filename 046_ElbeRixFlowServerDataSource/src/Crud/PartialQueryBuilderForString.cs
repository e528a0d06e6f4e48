using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// The partial builder for a string field; besides the comparisons it offers substring
    /// matches and an equality that ignores case.
    /// </summary>
    internal struct PartialQueryBuilderForString<T>
    {
        private readonly CrudTable<T> _table;
        private readonly string _fieldName;
        private readonly LogicalRelation _relation;
        private readonly SearchPredicate _predicate;

        public PartialQueryBuilderForString(CrudTable<T> table, string fieldName, LogicalRelation relation, SearchPredicate predicate)
        {
            _table = table;
            _fieldName = fieldName;
            _relation = relation;
            _predicate = predicate;
        }

        private PartialQueryBuilder<T, string> Plain => new PartialQueryBuilder<T, string>(_table, _fieldName, _relation, _predicate, value => value);

        /// <summary>
        /// Null matches rows where the field is null.
        /// </summary>
        public QueryBuilder<T> IsEqualTo(string value)
        {
            return Plain.IsEqualTo(value);
        }

        /// <summary>
        /// IgnoreCase compares the whole value without regard to case, as a pattern with no
        /// wildcards added.
        /// </summary>
        public QueryBuilder<T> IsEqualTo(string value, ComparisonType comparisonType)
        {
            return comparisonType == ComparisonType.IgnoreCase
                ? WithPattern(SubstringPattern.IgnoreCase(value))
                : IsEqualTo(value);
        }

        public QueryBuilder<T> IsNotEqualTo(string value)
        {
            return Plain.IsNotEqualTo(value);
        }

        public QueryBuilder<T> IsEqualToAny(IEnumerable<string> values)
        {
            return Plain.IsEqualToAny(values);
        }

        public QueryBuilder<T> Contains(string value)
        {
            return WithPattern(SubstringPattern.Containing(value));
        }

        public QueryBuilder<T> StartsWith(string value)
        {
            return WithPattern(SubstringPattern.StartingWith(value));
        }

        public QueryBuilder<T> In<TInner>(Func<CrudTable<TInner>, SingleFieldQuery<TInner, string>> subquery)
        {
            return Plain.In(subquery);
        }

        public QueryBuilder<T> In<TInner>(Func<CrudTable<TInner>, LimitedSingleFieldQuery<TInner, string>> subquery)
        {
            return Plain.In(subquery);
        }

        private QueryBuilder<T> WithPattern(SubstringPattern pattern)
        {
            return new QueryBuilder<T>(_table, _predicate.WithSubstringFilter(_fieldName, pattern, _relation));
        }
    }
}
