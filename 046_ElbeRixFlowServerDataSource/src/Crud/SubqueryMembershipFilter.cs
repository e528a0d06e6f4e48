/*
 * Filters a field by membership in the results of a Subquery. Match always calls the subquery
 * callback with the stored subquery and ignores the other callbacks.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal class SubqueryMembershipFilter : IQueryFilter
    {
        public SubqueryMembershipFilter(string fieldName, Subquery subquery)
        {
            FieldName = fieldName;
            Subquery = subquery;
        }

        public Subquery Subquery { get; }
        public string FieldName { get; }

        /// <summary>
        /// The field name is not passed on; the callback only gets the Subquery.
        /// </summary>
        public T Match<T>(Func<FieldValue, ComparisonOperator, T> onComparisonFilter, Func<IEnumerable<FieldValue>, T> onSetMembershipFilter, Func<SubstringPattern, T> onSubstringFilter, Func<Subquery, T> onSubqueryMembershipFilter)
        {
            return onSubqueryMembershipFilter(Subquery);
        }
    }
}
