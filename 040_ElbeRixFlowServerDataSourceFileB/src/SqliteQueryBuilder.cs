/*
 * Turns search predicates, order clauses and update instructions into SQLite statement text with
 * positional ? placeholders, and returns that text with the values to bind, in placeholder order.
 * Each public Build method appends clauses to one StringBuilder in SQL order (select, update or
 * delete, set, where, order by, limit) through the private Add helpers. The where text and its
 * parameter list come from two separate recursive walks over the same PredicateMember tree:
 * AddWhereMembers writes the text and ToParameterObjects collects the values. Both walks must
 * visit members and skip nulls in the same way, or the bindings shift. Order-by fields, limits and
 * offsets are written straight into the text and add no parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
	public class SqliteQueryBuilder
	{
		public (string, object[]) BuildSelectQuery(SearchPredicate filter, Type tableType, Func<Type, string> nameFactory, OrderByClause orderBy, int? limit, int? skip)
		{
			var builder = new StringBuilder();

			AddSelect(builder, nameFactory(tableType));
			AddWhere(builder, filter, nameFactory);
			AddOrderBy(builder, orderBy);
			AddLimit(builder, limit, skip);

			return (builder.ToString(), ToParameterObjects(filter.Members).ToArray());
		}

		/// <summary>
		/// Selects one column under the fixed alias Value__, optionally distinct; field Name with
		/// distinct on table T gives "select  distinct[Name] as Value__ from T".
		/// </summary>
		public (string, object[]) BuildSelectFieldQuery(SearchPredicate filter, OrderByClause orderBy, string fieldToSelect, bool distinct, Type tableType, Func<Type, string> nameFactory, int? limit, int? skip)
		{
			var builder = new StringBuilder();

			AddSelect(builder, nameFactory(tableType), fieldToSelect, distinct);
			AddWhere(builder, filter, nameFactory);
			AddOrderBy(builder, orderBy);
			AddLimit(builder, limit, skip);

			return (builder.ToString(), ToParameterObjects(filter.Members).ToArray());
		}

		/// <summary>
		/// Joins the two named tables under the aliases o and i; the returned parameters list the
		/// outer filter's values, then the inner filter's.
		/// </summary>
		public (string, object[]) BuildSelectQueryWithJoin(string outerTableName, string innerTableName, SearchPredicate outerFilter, SearchPredicate innerFilter, JoinCondition joinCondition, Func<Type, string> nameFactory)
		{
			var builder = new StringBuilder();

			AddSelect(builder, outerTableName, innerTableName, joinCondition);
			AddWhere(builder, outerFilter, innerFilter, nameFactory);

			var parameters = ToParameterObjects(outerFilter.Members).Concat(ToParameterObjects(innerFilter.Members)).ToArray();

			return (builder.ToString(), parameters);
		}

		/// <summary>
		/// groupKey is written unbracketed into both the select list and the group by clause, with
		/// the where clause between them as SQL requires, e.g. "select Status as GroupKey__,
		/// count(*) as Count__ from T where ... group by Status".
		/// </summary>
		public (string, object[]) BuildSelectGroupCountQuery(string groupKey, SearchPredicate filter, Type tableType, Func<Type, string> nameFactory)
		{
			var builder = new StringBuilder();
			AddSelectGroupCount(builder, groupKey, nameFactory(tableType));
			AddWhere(builder, filter, nameFactory);
			AddGroupBy(builder, groupKey);

			return (builder.ToString(), ToParameterObjects(filter.Members).ToArray());
		}

		public (string, object[]) BuildSelectCountQuery(SearchPredicate filter, Type tableType, Func<Type, string> nameFactory)
		{
			var builder = new StringBuilder();

			AddSelectCount(builder, nameFactory(tableType));
			AddWhere(builder, filter, nameFactory);

			return (builder.ToString(), ToParameterObjects(filter.Members).ToArray());
		}

		/// <summary>
		/// An empty predicate writes no where clause, so the statement then applies to every row of
		/// the table.
		/// </summary>
		public (string, object[]) BuildDeleteStatement(SearchPredicate filter, Type tableType, Func<Type, string> nameFactory)
		{
			var builder = new StringBuilder();

			AddDelete(builder, nameFactory(tableType));
			AddWhere(builder, filter, nameFactory);

			return (builder.ToString(), ToParameterObjects(filter.Members).ToArray());
		}

		public (string, object[]) BuildUpdateStatement(UpdateInstruction updateInstruction, SearchPredicate filter, Type tableType, Func<Type, string> nameFactory)
		{
			var builder = new StringBuilder();

			AddUpdate(builder, nameFactory(tableType));
			AddSetters(builder, updateInstruction);
			AddWhere(builder, filter, nameFactory);

			// Setter values come before the where values because the set clause comes before the
			// where clause in the text.
			var setterParameters = updateInstruction.Setters.Select(s => s.Value).Select(ToObject);
			var whereParameters = ToParameterObjects(filter.Members);

			return (builder.ToString(), setterParameters.Concat(whereParameters).ToArray());
		}

		private void AddDelete(StringBuilder builder, string tableName)
		{
			builder.Append("delete from ");
			builder.Append(tableName);
		}

		private void AddUpdate(StringBuilder builder, string tableName)
		{
			builder.Append("update ");
			builder.Append(tableName);
		}
		private void AddSelect(StringBuilder builder, string outerTableName, string innerTableName, JoinCondition joinCondition)
		{
			builder.Append($@"SELECT * FROM {outerTableName} o
                   INNER JOIN {innerTableName} i
                   ON i.{joinCondition.InnerFieldName} = o.{joinCondition.OuterFieldName}");
		}

		private void AddSelect(StringBuilder builder, string tableName)
		{
			builder.Append("select * from ");
			builder.Append(tableName);
		}
		private void AddSelect(StringBuilder builder, string tableName, string fieldToSelect, bool distinct)
		{
			builder.Append("select ");
			if (distinct)
			{
				builder.Append(" distinct");
			}
			builder.Append("[");
			builder.Append(fieldToSelect);
			builder.Append("]");
			builder.Append(" as Value__ from ");
			builder.Append(tableName);
		}

		private void AddSelectCount(StringBuilder builder, string tableName)
		{
			builder.Append("select count(*) from ");
			builder.Append(tableName);
		}

		private void AddSelectGroupCount(StringBuilder builder, string groupKey, string tableName)
		{
			builder.Append($"select {groupKey} as GroupKey__, count(*) as Count__ from ");
			builder.Append(tableName);
		}

		private void AddGroupBy(StringBuilder builder, string groupKey)
		{
			builder.Append(" group by ");
			builder.Append(groupKey);
		}
		/// <summary>
		/// With no setters nothing is appended; setters A and B give " set A = ?, B = ?", with
		/// names unbracketed.
		/// </summary>
		private void AddSetters(StringBuilder builder, UpdateInstruction update)
		{
			if (!update.Setters.Any()) return;

			bool isFirst = true;
			builder.Append(" set ");
			foreach (var setter in update.Setters)
			{
				if (!isFirst)
				{
					builder.Append(", ");
				}
				builder.Append(setter.Name);
				builder.Append(" = ?");
				isFirst = false;
			}
		}

		/// <summary>
		/// Skip is only used together with a limit: limit 10 and skip 20 give " limit 10 offset
		/// 20", while skip 20 alone adds nothing.
		/// </summary>
		private void AddLimit(StringBuilder builder, int? limit, int? skip)
		{
			if (limit.HasValue)
			{
				builder.Append(" limit ");
				builder.Append(limit.Value);
				if (skip.HasValue)
				{
					builder.Append(" offset ");
					builder.Append(skip.Value);
				}
			}
		}

		/// <summary>
		/// With no members the where keyword is left out, which keeps the text in step with
		/// ToParameterObjects yielding no values.
		/// </summary>
		private void AddWhere(StringBuilder builder, SearchPredicate predicate, Func<Type, string> nameFactory)
		{
			if (predicate.Members.Count() > 0)
			{
				builder.Append(" where ");
				AddWhereMembers(builder, predicate.Members, nameFactory);
			}
		}

		/// <summary>
		/// Each member after the first is preceded by its own Relation, so the first member's
		/// Relation is never used; A, B(or), C(and) gives "A or B and C", which SQL reads as A or
		/// (B and C), so any other grouping needs a nested group member.
		/// </summary>
		private void AddWhereMembers(StringBuilder builder, IEnumerable<PredicateMember> members, Func<Type, string> nameFactory)
		{
			var first = true;
			foreach (var member in members)
			{
				if (!first)
				{
					builder.Append(member.Relation == LogicalRelation.Or ? " or " : " and ");
				}

				AddMember(builder, member, nameFactory);
				first = false;
			}
		}

		private void AddMember(StringBuilder builder, PredicateMember member, Func<Type, string> nameFactory)
		{
			member.Switch(
				(filter) => AddFilter(builder, filter, nameFactory),
				(members) => AddParenthesizedGroup(builder, members, nameFactory)
			);
		}

		private void AddParenthesizedGroup(StringBuilder builder, IEnumerable<PredicateMember> members, Func<Type, string> nameFactory)
		{
			builder.Append("(");
			AddWhereMembers(builder, members, nameFactory);
			builder.Append(")");
		}

		/// <summary>
		/// Doesn't handle the LogicalRelation part of the filter, that needs to be handled outside
		/// </summary>
		private void AddFilter(StringBuilder builder, IQueryFilter filter, Func<Type, string> nameFactory)
		{
			builder.Append("[" + filter.FieldName + "] ");
			AddFilterRightHandSide(builder, filter, nameFactory);
		}

		private void AddFilterRightHandSide(StringBuilder builder, IQueryFilter filter, Func<Type, string> nameFactory)
		{
			// Every case writes exactly as many ? marks as the matching case in ToParameterObjects
			// yields values; for example, three list values give " in (?, ?, ?)".
			filter.Switch(
				(value, op) => AddComparisonRightSide(builder, value, op),
				values =>
				{
					builder.Append(" in (");
					var placeholders = values.Select(_ => "?");
					builder.AppendMany(placeholders, ", ");
					builder.Append(")");
				},
				pattern => builder.Append(" like ? "),
				subquery => AddSubqueryRightSide(builder, subquery, nameFactory)
			);
		}

		/// <summary>
		/// The subquery's filter values are bound at this point in the order, which matches where
		/// ToParameterObjects inserts them; its order and limit are written as literals.
		/// </summary>
		private void AddSubqueryRightSide(StringBuilder builder, Subquery subquery, Func<Type, string> nameFactory)
		{
			builder.Append(" in (");
			AddSelect(builder, nameFactory(subquery.RowType), subquery.SelectField, subquery.Distinct);
			AddWhere(builder, subquery.Predicate, nameFactory);
			AddOrderBy(builder, subquery.Order);
			AddLimit(builder, subquery.Limit, subquery.Offset);
			builder.Append(")");
		}

		private void AddWhere(StringBuilder builder, SearchPredicate outerPredicate, SearchPredicate innerPredicate, Func<Type, string> nameFactory)
		{
		}

		private void AddComparisonRightSide(StringBuilder builder, FieldValue value, ComparisonOperator op)
		{
			// A null value with = or != becomes is null or is not null and writes no placeholder,
			// which is why ToParameterObjects yields nothing for a null comparison value.
			if (value.IsNull() && op == ComparisonOperator.Equal)
			{
				builder.Append(" is null");
				return;
			}
			if (value.IsNull() && op == ComparisonOperator.NotEqual)
			{
				builder.Append(" is not null");
				return;
			}

			builder.Append(OperatorToString(op));
			builder.Append("?");
		}

		/// <summary>
		/// An empty clause appends nothing; Name asc then Date desc gives " order by Name asc, Date
		/// desc".
		/// </summary>
		private void AddOrderBy(StringBuilder builder, OrderByClause clause)
		{
			bool first = true;
			foreach (var member in clause.Members)
			{
				if (first)
				{
					builder.Append(" order by ");
				}
				else
				{
					builder.Append(", ");
				}
				first = false;
				builder.Append(member.FieldName);
				builder.Append(member.IsAsc ? " asc" : " desc");
			}
		}

		private string OperatorToString(ComparisonOperator op)
		{
			// The lambdas map to ComparisonOperator's cases by position and add no spaces, so a
			// filter reads like "[Age] >?".
			return op.Match(
				() => "=",
				() => "!=",
				() => ">",
				() => "<",
				() => "<=",
				() => ">="
			);
		}

		private IEnumerable<object> ToParameterObjects(IEnumerable<PredicateMember> members)
		{
			return members.SelectMany(ToParameterObjects);
		}

		private IEnumerable<object> ToParameterObjects(PredicateMember member)
		{
			return member.Match(
				filter => ToParameterObjects(filter),
				members => ToParameterObjects(members)
			);
		}

		/// <summary>
		/// Doesn't handle LogicalRelations, these need to be handled outside of this method
		/// </summary>
		private IEnumerable<object> ToParameterObjects(IQueryFilter filter)
		{
			// Yields values in the same case order as AddFilterRightHandSide: nothing for a null
			// comparison, one per list item, one pattern string, or the subquery predicate's
			// values found by recursion.
			return filter.Match(
				(value, op) => value.IsNull() ? Enumerable.Empty<object>() : Enumerable.Repeat(ToObject(value), 1),
				(values) => values.Select(ToObject),
				value => new[] { ToLikePattern(value) },
				subquery => ToParameterObjects(subquery.Predicate.Members)
			);
		}

		private string ToLikePattern(SubstringPattern pattern)
		{
			// For "ab" the cases give "ab%", "%ab%", "%ab" and "ab" in that order.
			return pattern.Match(
				value => value + '%',
				value => '%' + value + '%',
				value => '%' + value,
				value => value
			);
		}

		private object ToObject(FieldValue value)
		{
			return value.Match(
				stringValue => stringValue,
				decimalValue => (object)decimalValue,
				guidValue => (object)guidValue,
				boolValue => (object)boolValue,
				dateTimeValue => (object)dateTimeValue,
				enumeration => (object)enumeration
			);
		}
	}
}
