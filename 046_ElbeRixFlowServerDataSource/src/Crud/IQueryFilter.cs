/*
 * A filter on one named field, whose Match takes one handler per filter kind (comparison, set
 * membership, substring and subquery) and returns T.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface IQueryFilter
    {
        string FieldName { get; }

        T Match<T>(Func<FieldValue, ComparisonOperator, T> onComparisonFilter
            , Func<IEnumerable<FieldValue>, T> onSetMembershipFilter
            , Func<SubstringPattern, T> onSubstringFilter
            , Func<Subquery, T> onSubqueryMembershipFilter);
    }
}
