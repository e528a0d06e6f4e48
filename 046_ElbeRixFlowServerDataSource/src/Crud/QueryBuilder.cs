/*
 * Provides the fluent entry point for querying, updating, counting and deleting rows of one table.
 * Each builder holds only a table and an immutable SearchPredicate. Every And/Or call returns a
 * new value and never changes the current one. Typed And/Or overloads turn a property lambda into
 * its name and hand the name, the logical relation and the current predicate to a partial builder.
 * The ordering, Column and Set methods start order-by, single-column and update chains over the
 * same predicate. The terminal methods (Count, GroupCount, QueryAll, QuerySingle, Any, Delete)
 * pass the predicate to the CrudTable.
 */
using ElbeRix.Flow.Server.DataSource.Util;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// A default-constructed instance has a null table and predicate, so any terminal call on it
    /// fails; build it through the constructor.
    /// </summary>
    internal struct QueryBuilder<T> : ILimitableQueryBuilder<T>
    {
        private readonly SearchPredicate _predicate;
        private readonly CrudTable<T> _table;

        public QueryBuilder(CrudTable<T> table, SearchPredicate predicate)
        {
            _predicate = predicate;
            _table = table;
        }

        /// <summary>
        /// Private, but still readable on another QueryBuilder&lt;T&gt;, which is how And/Or read
        /// the predicate of the parenthesized argument.
        /// </summary>
        private SearchPredicate Predicate => _predicate;

        /// <summary>
        /// Appends all members of the argument's predicate as one group joined with And. Only that
        /// predicate is used, not the argument's table. For example, a.And(b) where b holds two
        /// filters adds one grouped member to a's list.
        /// </summary>
        public QueryBuilder<T> And(QueryBuilder<T> parenthesized)
        {
            return new QueryBuilder<T>(_table, _predicate.WithParentesizedGroup(parenthesized.Predicate, LogicalRelation.And));
        }

        /// <summary>
        /// Strings get their own partial builder type. All other overloads use the generic one with
        /// an identity converter (value =&gt; value).
        /// </summary>
        public PartialQueryBuilderForString<T> And(Expression<Func<T, string>> propertyExpr)
        {
            return new PartialQueryBuilderForString<T>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.And, _predicate);
        }

        public PartialQueryBuilder<T, DateTime> And(Expression<Func<T, DateTime>> propertyExpr)
        {
            return new PartialQueryBuilder<T, DateTime>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.And, _predicate, value => value);
        }

        public PartialQueryBuilder<T, int> And(Expression<Func<T, int>> propertyExpr)
        {
            return new PartialQueryBuilder<T, int>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.And, _predicate, value => value);
        }

        public PartialQueryBuilder<T, Guid> And(Expression<Func<T, Guid>> propertyExpr)
        {
            return new PartialQueryBuilder<T, Guid>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.And, _predicate, value => value);
        }

        public PartialQueryBuilder<T, bool> And(Expression<Func<T, bool>> propertyExpr)
        {
            return new PartialQueryBuilder<T, bool>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.And, _predicate, value => value);
        }

        /// <summary>
        /// The Enum constraint lets any enum property be filtered through a single generic
        /// overload.
        /// </summary>
        public PartialQueryBuilder<T, TEnum> And<TEnum>(Expression<Func<T, TEnum>> propertyExpr)
            where TEnum : Enum
        {
            return new PartialQueryBuilder<T, TEnum>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.And, _predicate, value => value);
        }

        /// <summary>
        /// Same grouping as the And overload, but the group is joined with Or.
        /// </summary>
        public QueryBuilder<T> Or(QueryBuilder<T> parenthesized)
        {
            return new QueryBuilder<T>(_table, _predicate.WithParentesizedGroup(parenthesized.Predicate, LogicalRelation.Or));
        }

        public PartialQueryBuilderForString<T> Or(Expression<Func<T, string>> propertyExpr)
        {
            return new PartialQueryBuilderForString<T>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.Or, _predicate);
        }

        public PartialQueryBuilder<T, DateTime> Or(Expression<Func<T, DateTime>> propertyExpr)
        {
            return new PartialQueryBuilder<T, DateTime>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.Or, _predicate, value => value);
        }

        public PartialQueryBuilder<T, int> Or(Expression<Func<T, int>> propertyExpr)
        {
            return new PartialQueryBuilder<T, int>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.Or, _predicate, value => value);
        }

        public PartialQueryBuilder<T, Guid> Or(Expression<Func<T, Guid>> propertyExpr)
        {
            return new PartialQueryBuilder<T, Guid>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.Or, _predicate, value => value);
        }

        public PartialQueryBuilder<T, bool> Or(Expression<Func<T, bool>> propertyExpr)
        {
            return new PartialQueryBuilder<T, bool>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.Or, _predicate, value => value);
        }

        public PartialQueryBuilder<T, TEnum> Or<TEnum>(Expression<Func<T, TEnum>> propertyExpr)
            where TEnum : Enum
        {
            return new PartialQueryBuilder<T, TEnum>(_table, ExpressionHelper.GetPropertyName(propertyExpr), LogicalRelation.Or, _predicate, value => value);
        }

        /// <summary>
        /// Starts an empty order-by clause, so columns are added afterwards through the returned
        /// builder.
        /// </summary>
        public OrderByBuilder<T> BeginOrdering()
        {
            return new OrderByBuilder<T>(_table, _predicate, OrderByClause.Empty);
        }

        public OrderByBuilder<T> OrderBy<TProp>(Expression<Func<T, TProp>> propertyExpr)
        {
            // The literal true means ascending, matching the direction overload below, which
            // passes direction == SortDirection.Ascending.
            return new OrderByBuilder<T>(_table, _predicate, OrderByClause.Empty.Add(ExpressionHelper.GetPropertyName(propertyExpr), true));
        }

        public OrderByBuilder<T> OrderBy<TProp>(Expression<Func<T, TProp>> propertyExpr, SortDirection direction)
        {
            return new OrderByBuilder<T>(_table, _predicate, OrderByClause.Empty.Add(ExpressionHelper.GetPropertyName(propertyExpr), direction == SortDirection.Ascending));
        }

        public OrderByBuilder<T> OrderByDescending<TProp>(Expression<Func<T, TProp>> propertyExpr)
        {
            return new OrderByBuilder<T>(_table, _predicate, OrderByClause.Empty.Add(ExpressionHelper.GetPropertyName(propertyExpr), false));
        }

        /// <summary>
        /// Selects one column, with no ordering and no DISTINCT; call Distinct() on the result to
        /// change that.
        /// </summary>
        public SingleFieldQuery<T, TField> Column<TField>(Expression<Func<T, TField>> propertyExpression)
        {
            return new SingleFieldQuery<T, TField>(_table, _predicate, OrderByClause.Empty, ExpressionHelper.GetPropertyName(propertyExpression), false);
        }

        public PartialUpdateBuilder<T, string> Set(Expression<Func<T, string>> propertyExpr)
        {
            // The property name is read inside the lambda, so it is resolved each time the partial
            // builder supplies a value. Each Set starts from UpdateInstruction.Empty, so only this
            // one setter is included.
            return new PartialUpdateBuilder<T, string>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        public PartialUpdateBuilder<T, int> Set(Expression<Func<T, int>> propertyExpr)
        {
            return new PartialUpdateBuilder<T, int>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        public PartialUpdateBuilder<T, bool> Set(Expression<Func<T, bool>> propertyExpr)
        {
            return new PartialUpdateBuilder<T, bool>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        public PartialUpdateBuilder<T, TEnum> Set<TEnum>(Expression<Func<T, TEnum>> propertyExpr)
            where TEnum : Enum
        {
            return new PartialUpdateBuilder<T, TEnum>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        public PartialUpdateBuilder<T, DateTime> Set(Expression<Func<T, DateTime>> propertyExpr)
        {
            return new PartialUpdateBuilder<T, DateTime>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        /// <summary>
        /// A separate nullable overload so a DateTime column can be set to null.
        /// </summary>
        public PartialUpdateBuilder<T, DateTime?> Set(Expression<Func<T, DateTime?>> propertyExpr)
        {
            return new PartialUpdateBuilder<T, DateTime?>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        public PartialUpdateBuilder<T, Guid> Set(Expression<Func<T, Guid>> propertyExpr)
        {
            return new PartialUpdateBuilder<T, Guid>(_table, _predicate, value => UpdateInstruction.Empty.WithSetter(ExpressionHelper.GetPropertyName(propertyExpr), value));
        }

        /// <summary>
        /// Counts the rows that match the current predicate.
        /// </summary>
        public int Count()
        {
            return _table.Count(_predicate);
        }

        /// <summary>
        /// Returns one key/count pair per distinct value of the key column among the matching rows;
        /// only Guid and string keys have overloads.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<System.Collections.Generic.KeyValuePair<Guid, int>> GroupCount(Expression<Func<T, Guid>> keyExpr)
        {
            return _table.GroupCount<Guid>(ExpressionHelper.GetPropertyName(keyExpr), _predicate);
        }

        public System.Collections.Generic.IReadOnlyCollection<System.Collections.Generic.KeyValuePair<string, int>> GroupCount(Expression<Func<T, string>> keyExpr)
        {
            return _table.GroupCount<string>(ExpressionHelper.GetPropertyName(keyExpr), _predicate);
        }

        /// <summary>
        /// No ordering is passed, so rows come back in whatever order the table's query returns
        /// them.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> QueryAll()
        {
            return _table.Query(_predicate, OrderByClause.Empty);
        }

        public System.Collections.Generic.IEnumerable<T> QueryAll(int limit)
        {
            return _table.Query(_predicate, OrderByClause.Empty, limit: limit);
        }

        /// <summary>
        /// Limit and offset are passed by position here, unlike the named limit in the one-argument
        /// overload.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> QueryAll(int limit, int offset)
        {
            return _table.Query(_predicate, OrderByClause.Empty, limit, offset);
        }

        /// <summary>
        /// Fetches at most one row. The Maybe is empty when nothing matches, and with no ordering,
        /// which row it holds among several matches is not fixed.
        /// </summary>
        public Maybe<T> QuerySingle()
        {
            return _table.Query(_predicate, OrderByClause.Empty, limit: 1).FirstOrNone();
        }

        public void Delete()
        {
            _table.Delete(_predicate);
        }

        /// <summary>
        /// Loads one full row and maps its presence to true; an empty result falls back to false.
        /// </summary>
        public bool Any()
        {
            return QuerySingle().Select(_ => true).Otherwise(() => false);
        }
    }

}
