/*
 * Filters a field by a SubstringPattern. Match always calls the substring callback with the
 * pattern and ignores the other three callbacks.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class SubstringFilter : IQueryFilter
    {
        public SubstringFilter(string fieldName, SubstringPattern pattern)
        {
            FieldName = fieldName;
            Pattern = pattern;
        }

        public string FieldName { get; }
        public SubstringPattern Pattern { get; }

        /// <summary>
        /// FieldName is not part of the callback; only the pattern is passed.
        /// </summary>
        public T Match<T>(Func<FieldValue, ComparisonOperator, T> onComparisonFilter, Func<IEnumerable<FieldValue>, T> onSetMembershipFilter, Func<SubstringPattern, T> onSubstringFilter, Func<Subquery, T> onSubqueryMembershipFilter)
        {
            return onSubstringFilter(Pattern);
        }
    }
}
