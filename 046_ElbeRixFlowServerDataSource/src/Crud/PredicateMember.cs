using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// One member of a search predicate: either a single filter or a parenthesized group of
    /// members. Relation joins it to the member before it.
    /// </summary>
    public class PredicateMember
    {
        private readonly IQueryFilter _filter;
        private readonly List<PredicateMember> _group;

        public PredicateMember(IQueryFilter filter, LogicalRelation relation)
        {
            _filter = filter;
            Relation = relation;
        }

        /// <summary>
        /// The group's members are copied, so later changes to the source do not alter it.
        /// </summary>
        public PredicateMember(IEnumerable<PredicateMember> group, LogicalRelation relation)
        {
            _group = group.ToList();
            Relation = relation;
        }

        public LogicalRelation Relation { get; }

        public T Match<T>(Func<IQueryFilter, T> onFilter, Func<IEnumerable<PredicateMember>, T> onGroup)
        {
            return _group == null ? onFilter(_filter) : onGroup(_group);
        }

        public void Switch(Action<IQueryFilter> onFilter, Action<IEnumerable<PredicateMember>> onGroup)
        {
            if (_group == null)
            {
                onFilter(_filter);
            }
            else
            {
                onGroup(_group);
            }
        }
    }
}
