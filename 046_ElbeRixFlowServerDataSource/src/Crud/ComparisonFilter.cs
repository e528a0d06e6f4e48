using System;
using System.Collections.Generic;


namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// A filter of the form [Field] ?? [Value] where ?? is some binary operation.
    /// This could be ==, &lt;, &gt;, &lt;=, etc.
    /// </summary>
    internal class ComparisonFilter : IQueryFilter
    {
        /// <summary>
        /// Pairs one named field value with a comparison operator.
        /// </summary>
        public ComparisonFilter(NamedFieldValue value, ComparisonOperator op)
        {
            NamedFieldValue = value;
            Operator = op;
        }

        public NamedFieldValue NamedFieldValue { get; }

        public ComparisonOperator Operator { get; }

        /// <see cref="IQueryFilter.FieldName"/>
        public string FieldName => NamedFieldValue.Name;

        /// <summary>
        /// Always takes the comparison branch; the other handlers are never called.
        /// </summary>
        public T Match<T>(Func<FieldValue, ComparisonOperator, T> onComparisonFilter, Func<IEnumerable<FieldValue>, T> onSetMembershipFilter, Func<SubstringPattern, T> onSubstringFilter, Func<Subquery, T> onSubqueryMembershipFilter)
        {
            return onComparisonFilter(NamedFieldValue.Value, Operator);
        }
    }
}
