/*
 * Keeps an ordered list of filter members, each tagged with the logical relation it carries, and
 * is never changed after construction. Each With* method copies the current members, adds one new
 * member at the end and returns a new instance. A chain therefore builds its predicate step by
 * step, while earlier instances, including the shared Empty, stay as they were. Parenthesized
 * groups are stored as one member holding another predicate's members.
 */
using ElbeRix.Flow.Server.DataSource.Util;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class SearchPredicate
    {
        /// <summary>
        /// One instance shared by all callers; no method adds to an existing instance's list, so
        /// sharing it is fine.
        /// </summary>
        public static SearchPredicate Empty { get; } = new SearchPredicate();

        private readonly List<PredicateMember> _members = new List<PredicateMember>();

        private SearchPredicate()
        {
        }

        /// <summary>
        /// Gets the list of predicate members in the order they are to be applied
        /// </summary>
        public IEnumerable<PredicateMember> Members => _members;

        /// <summary>
        /// Copies the given members into this instance's own list, so the result does not depend on
        /// the source sequence afterwards.
        /// </summary>
        private SearchPredicate(IEnumerable<PredicateMember> members)
        {
            _members.AddRange(members);
        }

        public SearchPredicate WithComparisonFilter(string field, FieldValue value, ComparisonOperator op, LogicalRelation relation)
        {
            return WithFilter(new ComparisonFilter(new NamedFieldValue(field, value), op), relation);
        }

        /// <summary>
        /// Shorthand for a comparison filter with ComparisonOperator.Equal.
        /// </summary>
        public SearchPredicate WithEqualityFilter(string field, FieldValue value, LogicalRelation relation)
        {
            return WithFilter(new ComparisonFilter(new NamedFieldValue(field, value), ComparisonOperator.Equal), relation);
        }

        public SearchPredicate WithSetMembershipFilter(string field, FieldValueCollection values, LogicalRelation relation)
        {
            return WithFilter(new SetMembershipFilter(field, values), relation);
        }

        public SearchPredicate WithSubstringFilter(string field, SubstringPattern pattern, LogicalRelation relation)
        {
            return WithFilter(new SubstringFilter(field, pattern), relation);
        }

        public SearchPredicate WithSubqueryMembershipFilter(string field, Subquery subquery, LogicalRelation relation)
        {
            return WithFilter(new SubqueryMembershipFilter(field, subquery), relation);
        }

        /// <summary>
        /// Only the group's Members are taken. Because predicates are immutable, later chains built
        /// from the group cannot change what was captured here.
        /// </summary>
        public SearchPredicate WithParentesizedGroup(SearchPredicate group, LogicalRelation relation)
        {
            return WithMember(new PredicateMember(group.Members, relation));
        }

        private SearchPredicate WithFilter(IQueryFilter filter, LogicalRelation relation)
        {
            return WithMember(new PredicateMember(filter, relation));
        }

        /// <summary>
        /// ConcatOne adds the member after all existing ones, keeping the order in which filters
        /// were added.
        /// </summary>
        private SearchPredicate WithMember(PredicateMember member)
        {
            return new SearchPredicate(_members.ConcatOne(member));
        }
    }
}
