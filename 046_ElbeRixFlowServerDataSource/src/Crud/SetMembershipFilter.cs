/*
 * Filters a field to a list of allowed values. Values are copied into a list when the filter is
 * built. Match always calls the set-membership callback with those values and ignores the other
 * three callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal class SetMembershipFilter : IQueryFilter
    {
        public SetMembershipFilter(string fieldName, IEnumerable<FieldValue> values)
        {
            FieldName = fieldName;
            // ToList runs a lazy sequence once and keeps a copy, so later changes to the caller's
            // collection are not seen.
            Values = values.ToList();
        }

        public string FieldName { get; }

        public IEnumerable<FieldValue> Values { get; }

        /// <summary>
        /// FieldName is not passed to the callback, so a caller that needs it must read the
        /// property itself.
        /// </summary>
        public T Match<T>(Func<FieldValue, ComparisonOperator, T> onComparisonFilter, Func<IEnumerable<FieldValue>, T> onSetMembershipFilter, Func<SubstringPattern, T> onSubstringFilter, Func<Subquery, T> onSubqueryMembershipFilter)
        {
            return onSetMembershipFilter.Invoke(Values);
        }
    }
}
