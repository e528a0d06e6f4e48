/*
 * Builds SQL Server statement text plus a matching parameter object for delete, count, select,
 * grouped count, single-field select and update requests against a mapped table. Each Create
 * method appends clauses to one StringBuilder in a fixed order: the verb and table, then WHERE,
 * then ORDER BY and paging where they apply. While the WHERE text is written, each bound value
 * takes a name from a FieldName instance through Add. ToAnonymousObject then walks the same
 * predicate tree again and calls Fetch in the same order to fill an ExpandoObject, so both walks
 * must visit filters identically. Update setters use their own prefixed parameter names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper.Compose;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper.Compose
{
  internal class QueryComposer
  {
    private TableMapDictionary Maps { get; }

    private readonly string PrefixConst = "QbertZ";

    /// <summary>
    /// Leaves Maps as an empty dictionary.
    /// </summary>
    private QueryComposer() => Maps = new TableMapDictionary();

    internal QueryComposer(TableMapDictionary maps) => Maps = maps;

    private enum QueryType
    {
      StandardSelect,
      SelectTop,
      SelectPage
    }

    /// <summary>
    /// Produces DELETE FROM [table] with an optional where clause; an empty filter yields no where,
    /// so every row of the table is affected.
    /// </summary>
    internal ComposedQuery CreateDelete<T>(SearchPredicate filter)
    {
      var builder = new StringBuilder();
      AddDelete(builder, Maps.GetTableMap<T>().TableName);
      var fieldMapper = AddWhere(builder, filter);
      return new ComposedQuery(builder.ToString(), ToAnonymousObject(filter.Members, fieldMapper));
    }

    internal ComposedQuery CreateSelectCount<T>(SearchPredicate filter)
    {
      var builder = new StringBuilder();
      AddSelectCount(builder, Maps.GetTableMap<T>().TableName);
      var fieldMapper = AddWhere(builder, filter);
      return new ComposedQuery(builder.ToString(), ToAnonymousObject(filter.Members, fieldMapper));
    }

    /// <summary>
    /// With limit 10 and skip 20 the result is SELECT * FROM [T] ... order by ... OFFSET 20 ROWS
    /// FETCH NEXT 10 ROWS ONLY. With limit 10 alone it is SELECT TOP 10 *. A skip without a limit
    /// is ignored, and all matching rows come back.
    /// </summary>
    internal ComposedQuery CreateSelect<T>(SearchPredicate filter, OrderByClause orderBy, int? limit, int? skip)
    {
      var map = Maps.GetTableMap<T>();
      var tableName = map.TableName;
      // This column is the fallback ordering when paging, because OFFSET/FETCH needs an ORDER BY.
      var id = map.Columns.First().Name; // dumb: assume that first column is an ID

      var queryType = SetQueryType(limit, skip);

      var builder = new StringBuilder();
      if (queryType == QueryType.SelectTop)
        AddSelectTop(builder, limit.Value, tableName);
      else
        AddSelect(builder, tableName);

      var fieldMapper = AddWhereOrderByAndPaging(builder, filter, orderBy, queryType, id, limit, skip);

      return new ComposedQuery(builder.ToString(), ToAnonymousObject(filter.Members, fieldMapper));
    }

    /// <summary>
    /// Result rows carry GroupKey__ and Count__ columns; GROUP BY is appended after WHERE, so rows
    /// are filtered before they are grouped.
    /// </summary>
    internal ComposedQuery CreateGroupCountQuery<T>(SearchPredicate filter, string groupKey)
    {
      string tableName = Maps.GetTableMap<T>().TableName;
      var builder = new StringBuilder();
      AddSelectGroupCount(builder, tableName, groupKey);

      var fieldMapper = AddWhere(builder, filter);
      AddGroupBy(builder, groupKey);

      return new ComposedQuery(builder.ToString(), ToAnonymousObject(filter.Members, fieldMapper));
    }

    /// <summary>
    /// The selected column is aliased Value__ in both branches, and it doubles as the fallback
    /// ordering column when paging.
    /// </summary>
    internal ComposedQuery CreateSelectSingleField<T>(SearchPredicate filter,
                                                      OrderByClause orderBy,
                                                      string fieldToSelect,
                                                      bool distinct,
                                                      int? limit, int? skip)
    {
      string tableName = Maps.GetTableMap<T>().TableName;

      var queryType = SetQueryType(limit, skip);

      var builder = new StringBuilder();

      if (queryType == QueryType.SelectTop)
        AddSelectTop(builder, limit.Value, tableName, fieldToSelect, distinct);
      else
        AddSelect(builder, tableName, fieldToSelect, distinct);

      var fieldMapper = AddWhereOrderByAndPaging(builder, filter, orderBy, queryType, fieldToSelect, limit, skip);

      return new ComposedQuery(builder.ToString(), ToAnonymousObject(filter.Members, fieldMapper));
    }

    /// <summary>
    /// Setters are written before WHERE, and their values enter the parameter object ahead of the
    /// filter values.
    /// </summary>
    internal ComposedQuery CreateUpdate<T>(SearchPredicate filter, UpdateInstruction updateInstruction)
    {
      var builder = new StringBuilder();
      AddUpdate(builder, Maps.GetTableMap<T>().TableName);
      AddSetters(builder, updateInstruction);
      var fieldMapper = AddWhere(builder, filter);
      return new ComposedQuery(builder.ToString(), ToAnonymousObject(filter.Members, fieldMapper, updateInstruction));
    }

    private void AddDelete(StringBuilder builder, string tableName)
    {
      builder.Append($"DELETE FROM [{tableName}]");
    }

    /// <summary>
    /// T-SQL accepts OFFSET/FETCH only after an ORDER BY, which callers guarantee through
    /// AddOrderBy or ForceOrderBy first.
    /// </summary>
    private void AddPaging(StringBuilder builder, int limit, int skip)
    {
      builder.Append($" OFFSET {skip} ROWS FETCH NEXT {limit} ROWS ONLY");
    }

    private void AddSelect(StringBuilder builder, string tableName)
    {
      builder.Append($"SELECT * FROM [{tableName}]");
    }

    private void AddSelect(StringBuilder builder, string tableName, string fieldToSelect, bool distinct)
    {
      string modifier = distinct ? "DISTINCT" : "";
      builder.Append($"SELECT {modifier} [{fieldToSelect}] as Value__ FROM [{tableName}]");
    }

    private void AddSelectGroupCount(StringBuilder builder, string tableName, string groupKey)
    {
      builder.Append($"SELECT [{groupKey}] as GroupKey__, Count(*) as Count__ FROM [{tableName}]");
    }

    private void AddGroupBy(StringBuilder builder, string groupKey)
    {
      builder.Append($" GROUP BY [{groupKey}]");
    }

    private void AddSelectCount(StringBuilder builder, string tableName)
    {
      builder.Append($"SELECT COUNT(*) FROM [{tableName}]");
    }

    private void AddSelectTop(StringBuilder builder, int limit, string tableName)
    {
      builder.Append($"SELECT TOP {limit} * FROM [{tableName}]");
    }

    private void AddSelectTop(StringBuilder builder, int limit, string tableName, string fieldToSelect, bool distinct)
    {
      string modifier = distinct ? "DISTINCT " : "";
      builder.Append($"SELECT {modifier}TOP {limit} [{fieldToSelect}] Value__ FROM [{tableName}]");
    }

    private void AddSetters(StringBuilder builder, UpdateInstruction update)
    {
      if (!update.Setters.Any())
        return;

      var notfirst = false;

      builder.Append($" set ");

      foreach (var item in update.Setters)
      {
        if (notfirst) builder.Append(", ");
        builder.Append(item.Name);
        builder.Append(" = @" + PrefixConst + item.Name);
        notfirst = true;
      }
    }

    /// <summary>
    /// Adds an ordering on fieldName only when AddOrderBy wrote none, so paged queries always have
    /// an ORDER BY without a second one being appended.
    /// </summary>
    private void ForceOrderBy(StringBuilder builder, bool alreadyAdded, string fieldName)
    {
      if (alreadyAdded)
        return;

      builder.Append($" order by ");
      builder.Append(fieldName + " ");
    }

    /// <summary>
    /// Returns whether an ORDER BY was written; members are joined by commas, e.g. Name asc, Age
    /// desc, followed by a trailing space.
    /// </summary>
    private bool AddOrderBy(StringBuilder builder, OrderByClause orderBy)
    {
      if (orderBy != null && !orderBy.IsEmpty)
      {
        builder.Append($" order by ");
        for (int i = 0; i < orderBy.Members.Count; ++i)
        {
          var member = orderBy.Members[i];
          builder.Append(member.FieldName + " " + (member.IsAsc ? "asc" : "desc"));
          if (i < orderBy.Members.Count - 1)
            builder.Append(", ");
        }

        builder.Append(" ");
        return true;
      }
      return false;
    }

    private void AddUpdate(StringBuilder builder, string tableName)
    {
      builder.Append($"update ");
      builder.Append(tableName);
    }

    /// <summary>
    /// A null compared for equality or inequality becomes IS NULL or IS NOT NULL, because = NULL
    /// never matches in SQL. No parameter name is taken in those two cases, matching ParseFilters,
    /// which skips null values.
    /// </summary>
    private void AddComparisonToRightSide(StringBuilder builder, FieldValue value, ComparisonOperator op, FieldName fm, string fieldName)
    {
      if (value.IsNull() && op == ComparisonOperator.Equal)
      {
        builder.Append($" is null");
      }
      else if (value.IsNull() && op == ComparisonOperator.NotEqual)
      {
        builder.Append($" is not null");
      }
      else
      {
        builder.Append($" {OperatorToString(op)} @{fm.Add(fieldName)}");
      }
    }

    /// <summary>
    /// Writes the part after the column for each filter case: a comparison, an IN list, a LIKE
    /// parameter or a subquery.
    /// </summary>
    private void AddFilterRightHandSide(StringBuilder builder, IQueryFilter filter, FieldName fm)
    {
      filter.Switch(
        (value, op) => AddComparisonToRightSide(builder, value, op, fm, filter.FieldName),
        values =>
        {
          if (!values.Any())
          {
            // AddWhereConditions omitted the column for an empty list, so this constant is the
            // whole condition.
            builder.Append("2 = 3"); // always false
            return;
          }
          builder.Append(" in (");
          // Each list element gets its own fm.Add call, so three values give in (@x,@y,@z) with
          // three distinct names in traversal order.
          builder.Append(string.Join(",", (from semantically_useles in values
                                           select "@" + fm.Add(filter.FieldName)).ToArray()));
          builder.Append(")");
        }, _ => builder.Append($" LIKE (@{fm.Add(filter.FieldName)})"), subquery => AddSubqueryRightSide(builder, subquery, fm)
      );
    }

    /// <summary>
    /// Emits a nested " in (SELECT ...)" against the subquery's own table. The outer fm is passed
    /// on, so nested values draw names from the same sequence that ParseFilters reads when it
    /// recurses into the subquery predicate.
    /// </summary>
    private void AddSubqueryRightSide(StringBuilder builder, Subquery subquery, FieldName fm)
    {
      var map = Maps.GetTableMap(subquery.RowType);
      var queryType = SetQueryType(subquery.Limit, subquery.Offset);

      builder.Append($" in (");

      AddSelect(builder, map.TableName, subquery.SelectField, subquery.Distinct);
      AddWhere(builder, subquery.Predicate, fm);
      var alreadyAdded = AddOrderBy(builder, subquery.Order);
      if (queryType == QueryType.SelectPage)
      {
        ForceOrderBy(builder, alreadyAdded, subquery.SelectField);
        AddPaging(builder, subquery.Limit.Value, subquery.Offset.Value);
      }

      builder.Append(")");
    }

    /// <summary>
    /// Shared tail of both select builders; the returned FieldName carries the names later used to
    /// build the parameter object.
    /// </summary>
    private FieldName AddWhereOrderByAndPaging(StringBuilder builder, SearchPredicate filter, OrderByClause orderBy, QueryType queryType, string forcedOrderByField, int? limit, int? skip)
    {
      var fieldMapper = AddWhere(builder, filter);
      var alreadyAdded = AddOrderBy(builder, orderBy);
      if (queryType == QueryType.SelectPage)
      {
        ForceOrderBy(builder, alreadyAdded, forcedOrderByField);
        AddPaging(builder, limit.Value, skip.Value);
      }
      return fieldMapper;
    }

    /// <summary>
    /// Subqueries pass their parent's fm; top-level calls start a fresh one. With no predicate
    /// members no where is written, and the empty fm is returned.
    /// </summary>
    private FieldName AddWhere(StringBuilder builder, SearchPredicate filter, FieldName fm = null)
    {
      if (fm is null)
        fm = new FieldName();

      if (filter.Members.Any())
      {
        builder.Append(" where ");
        AddWhereConditions(builder, filter.Members, fm);
      }

      return fm;
    }

    /// <summary>
    /// The first condition has no connector; each later one is joined by its own Relation (or,
    /// otherwise and). Parenthesized groups recurse with the same fm, so naming order stays
    /// depth-first.
    /// </summary>
    private void AddWhereConditions(StringBuilder builder, IEnumerable<PredicateMember> conditions, FieldName fm)
    {
      for (int i = 0; i < conditions.Count(); ++i)
      {
        var condition = conditions.ElementAt(i);

        if (i > 0)
        {
          builder.Append(condition.Relation == LogicalRelation.Or ? " or " : " and ");
        }

        condition.Switch(
          filter =>
          {
            filter.Switch(
              (value, op) => builder.Append($"[{filter.FieldName}]"),
              values =>
              {
                if (values.Any())
                  builder.Append($"[{filter.FieldName}]");
              },
              value => builder.Append(ToLikeAttribute(value, filter.FieldName)),
              _ => builder.Append($"[{filter.FieldName}]")
            );
            AddFilterRightHandSide(builder, filter, fm);
          },
          parenthesizedGroup =>
          {
            builder.Append("(");
            AddWhereConditions(builder, parenthesizedGroup, fm);
            builder.Append(")");
          }
        );
      }
    }

    /// <summary>
    /// Mirrors AddWhereConditions depth-first, fetching one name per bound value: null comparisons
    /// fetch nothing, lists fetch one per element, and LIKE fetches one.
    /// </summary>
    private void ParseFilters(IDictionary<string, object> dictionary, IEnumerable<PredicateMember> members, FieldName fm)
    {
      foreach (var member in members)
      {
        member.Switch(
          filter =>
          {
            filter.Switch(
              (value, op) =>
              {
#pragma warning disable S2583 // O var 'value' é checado pelo método IsNull()
                if (!value.IsNull())
#pragma warning restore S2583 // O var 'value' é checado pelo método IsNull()
                  dictionary.Add(fm.Fetch() ?? "", ToObject(value));
              },
              values =>
              {
                foreach (var v in values)
                  dictionary.Add(fm.Fetch() ?? "", ToObject(v));
              },
              value => dictionary.Add(fm.Fetch() ?? "", ToLikePattern(value)),
              subquery => ParseFilters(dictionary, subquery.Predicate.Members, fm) // for fm counting, we don't need to distinguish from groups
            );
          },
          groupMembers => ParseFilters(dictionary, groupMembers, fm)
        );
      }
    }

    /// <summary>
    /// Both limit and skip give paging. A limit alone gives TOP. Skip alone or neither gives a
    /// plain select.
    /// </summary>
    private QueryType SetQueryType(int? limit, int? skip)
    {
      if (limit != null && skip != null)
        return QueryType.SelectPage;
      else if (limit is not null && skip is null)
        return QueryType.SelectTop;
      else
        return QueryType.StandardSelect;
    }

    /// <summary>
    /// Builds an ExpandoObject whose keys are the parameter names used in the SQL text. Setter
    /// values are added first, then filter values.
    /// </summary>
    private object ToAnonymousObject(IEnumerable<PredicateMember> members, FieldName fm,
      UpdateInstruction update = null)
    {
      dynamic dictionary = new System.Dynamic.ExpandoObject();
      var dict = (IDictionary<string, object>)dictionary;
      FixSetters(dict, update);
      ParseFilters(dict, members, fm);
      return dictionary;
    }

    /// <summary>
    /// IDictionary.Add on an ExpandoObject throws ArgumentException for a key already present, so
    /// two setters on one column fail here.
    /// </summary>
    private void FixSetters(IDictionary<string, object> dictionary, UpdateInstruction update)
    {
      if (update is null)
        return;

      foreach (var item in update.Setters)
        dictionary.Add(PrefixConst + item.Name, ToObject(item.Value));
    }

    /// <summary>
    /// Only the fourth pattern case wraps the column in UPPER; combined with ToLikePattern
    /// upper-casing the value, it compares without case and without wildcards.
    /// </summary>
    private string ToLikeAttribute(SubstringPattern pattern, string fieldName) =>
      pattern.Match(
        _ => $"[{fieldName}]",
        _ => $"[{fieldName}]",
        _ => $"[{fieldName}]",
        _ => $"UPPER([{fieldName}])"
      );

    /// <summary>
    /// For the value "abc" the four cases give "abc%", "%abc%", "%abc" and "ABC". These match
    /// values starting with it, containing it, ending with it, or equal to it regardless of case.
    /// </summary>
    private string ToLikePattern(SubstringPattern pattern) =>
      pattern.Match<string>(
        value => $"{value}%",
        value => $"%{value}%",
        value => $"%{value}",
        value => value.ToUpper()
      );

    /// <summary>
    /// Maps each comparison case to its SQL symbol for the text written by
    /// AddComparisonToRightSide.
    /// </summary>
    private string OperatorToString(ComparisonOperator op) =>
      op.Match(
        () => "=",
        () => "!=",
        () => ">",
        () => "<",
        () => "<=",
        () => ">="
      );

    /// <summary>
    /// Unwraps the FieldValue into its underlying CLR value, so the parameter is bound with that
    /// value's own type.
    /// </summary>
    private object ToObject(FieldValue value) =>
      value.Match<object>(
        stringValue => stringValue,
        decimalValue => decimalValue,
        guidValue => guidValue,
        boolValue => boolValue,
        dateTimeValue => dateTimeValue,
        enumeration => enumeration
      );
  }
}
