using System;
using System.Linq.Expressions;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// When starts a query on a table with its first filter field; the comparison follows on the
    /// returned partial builder.
    /// </summary>
    internal static class CrudTableExtensions
    {
        public static PartialQueryBuilderForString<T> When<T>(this CrudTable<T> table, Expression<Func<T, string>> propertyExpr)
        {
            return table.BeginQuery().And(propertyExpr);
        }

        public static PartialQueryBuilder<T, DateTime> When<T>(this CrudTable<T> table, Expression<Func<T, DateTime>> propertyExpr)
        {
            return table.BeginQuery().And(propertyExpr);
        }

        public static PartialQueryBuilder<T, int> When<T>(this CrudTable<T> table, Expression<Func<T, int>> propertyExpr)
        {
            return table.BeginQuery().And(propertyExpr);
        }

        public static PartialQueryBuilder<T, Guid> When<T>(this CrudTable<T> table, Expression<Func<T, Guid>> propertyExpr)
        {
            return table.BeginQuery().And(propertyExpr);
        }

        public static PartialQueryBuilder<T, bool> When<T>(this CrudTable<T> table, Expression<Func<T, bool>> propertyExpr)
        {
            return table.BeginQuery().And(propertyExpr);
        }

        /// <summary>
        /// Takes any enum property as Enum, so it can be called with the record type alone, e.g.
        /// When&lt;PropertyRecord&gt;(p =&gt; p.Scope).
        /// </summary>
        public static PartialQueryBuilder<T, Enum> When<T>(this CrudTable<T> table, Expression<Func<T, Enum>> propertyExpr)
        {
            // The enum property is boxed to Enum, so the member access sits inside a Convert node.
            var member = (MemberExpression)((UnaryExpression)propertyExpr.Body).Operand;
            return new PartialQueryBuilder<T, Enum>(table, member.Member.Name, LogicalRelation.And, SearchPredicate.Empty, value => value);
        }
    }
}
