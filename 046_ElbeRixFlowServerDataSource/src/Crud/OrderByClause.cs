using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// Immutable list of sort columns, first one sorting first; Add returns a new clause.
    /// </summary>
    public class OrderByClause
    {
        public static OrderByClause Empty { get; } = new OrderByClause(Enumerable.Empty<OrderByMember>());

        private readonly List<OrderByMember> _members;

        private OrderByClause(IEnumerable<OrderByMember> members)
        {
            _members = members.ToList();
        }

        public IReadOnlyList<OrderByMember> Members => _members;

        public bool IsEmpty => _members.Count == 0;

        public OrderByClause Add(string fieldName, bool isAsc)
        {
            return new OrderByClause(_members.Append(new OrderByMember(fieldName, isAsc)));
        }
    }

    /// <summary>
    /// One sort column; IsAsc false means descending.
    /// </summary>
    public class OrderByMember
    {
        public OrderByMember(string fieldName, bool isAsc)
        {
            FieldName = fieldName;
            IsAsc = isAsc;
        }

        public string FieldName { get; }

        public bool IsAsc { get; }
    }
}
