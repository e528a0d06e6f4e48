using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public static class QueryFilterExtensions
    {
        /// <summary>
        /// Runs exactly one of the actions, chosen by the filter kind, as Match does for functions.
        /// </summary>
        public static void Switch(this IQueryFilter filter, Action<FieldValue, ComparisonOperator> onComparisonFilter
            , Action<IEnumerable<FieldValue>> onSetMembershipFilter
            , Action<SubstringPattern> onSubstringFilter
            , Action<Subquery> onSubqueryMembershipFilter)
        {
            filter.Match(
                (value, op) => { onComparisonFilter(value, op); return true; },
                values => { onSetMembershipFilter(values); return true; },
                pattern => { onSubstringFilter(pattern); return true; },
                subquery => { onSubqueryMembershipFilter(subquery); return true; });
        }
    }
}
