/*
 * Builds a filter, sort and paging query as FlowScript expression text and evaluates it against a
 * table. Each Where method appends one condition joined by And or Or. Every literal value goes
 * into the Trinkets dictionary under a generated name such as T0 or T1, and the text refers to
 * that name instead of holding the value. OrderBy and Paging set clauses that Execute places after
 * the filter, while FilteredCount uses only the filter. Both methods bind the table under __t
 * alongside the trinkets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class PredicateBuilder
    {
        /// <summary>
        /// The name the table is bound to during evaluation. It is distinct from the generated
        /// trinket names, which start with T.
        /// </summary>
        private const string TABLE_NAME = "__t";

        #region ctor

        public PredicateBuilder()
        {
            // OrderBuilder and PagingBuilder stay null until OrderBy or Paging is called.
            // string.Format renders null as empty text, so Execute works without them.
            WhereBuilder = new StringBuilder();
            Trinkets = new TrinketDictionary();
        }

        #endregion ctor

        #region properties

        private StringBuilder OrderBuilder { get; set; }
        private StringBuilder PagingBuilder { get; set; }
        public TrinketDictionary Trinkets { get; private set; }
        public StringBuilder WhereBuilder { get; private set; }

        #endregion properites

        #region public methods

        public PredicateBuilder SubPredicateBuilder(SharedQuerySearchLogic logicOperator, PredicateBuilder subPredicateBuilder)
        {
            var expr = subPredicateBuilder.WhereBuilder == null ? null : subPredicateBuilder.WhereBuilder.ToString();
            if (string.IsNullOrEmpty(expr))
                return this;
            var renames = new Dictionary<string, string>();
            // Each trinket from the sub-builder is added again here under a fresh name, because
            // both builders number from T0 and the names would clash.
            foreach (var t in subPredicateBuilder.Trinkets)
            {
                var newName = AddAndName(t.Value);
                renames[t.Key] = newName;
            }
            // Rewrites each whole-word T-plus-digits name to its new name in a single pass over
            // the original text. For example, with this builder already holding T0 to T2, the
            // sub-builder's T0 and T1 become T3 and T4, and T3 is not rewritten a second time.
            expr = Regex.Replace(expr, @"\bT\d+\b", m =>
            {
                string newName;
                return renames.TryGetValue(m.Value, out newName) ? newName : m.Value;
            });
            // Parentheses keep the sub-expression's own And/Or grouped inside the outer chain.
            AppendWhere(string.Format("( {0} )", expr), logicOperator);
            return this;
        }

        public PredicateBuilder WhereContains(SharedQuerySearchLogic logicOperator, string field, string value)
        {
            // The value is wrapped in % on both sides, so "ab" becomes the parameter "%ab%".
            // EndsWith and StartsWith below put % on one side only.
            AppendWhere(string.Format("{0} Like {1}", field, AddAndName(new StringTrinket("%" + value + "%"))), logicOperator);
            return this;
        }

        public PredicateBuilder WhereDoesNotContain(SharedQuerySearchLogic logicOperator, string field, string value)
        {
            AppendWhere(string.Format("Not ({0} Like {1})", field, AddAndName(new StringTrinket("%" + value + "%"))), logicOperator);
            return this;
        }

        public PredicateBuilder WhereEndsWith(SharedQuerySearchLogic logicOperator, string field, string value)
        {
            AppendWhere(string.Format("{0} Like {1}", field, AddAndName(new StringTrinket("%" + value))), logicOperator);
            return this;
        }

        public PredicateBuilder WhereStartsWith(SharedQuerySearchLogic logicOperator, string field, string value)
        {
            AppendWhere(string.Format("{0} Like {1}", field, AddAndName(new StringTrinket(value + "%"))), logicOperator);
            return this;
        }

        public PredicateBuilder WhereEquals(SharedQuerySearchLogic logicOperator, string field, Trinket comparisonValue)
        {
            // Booleans are not stored as parameters: true tests the field itself and false negates
            // it. For example, WhereEquals(And, "Done", false) appends "not Done".
            var boolTrinket = comparisonValue as BooleanTrinket;
            if (boolTrinket == null)
            {
                AppendWhere(string.Format("{0} = {1}", field, AddAndName(comparisonValue)), logicOperator);
            }
            else if (boolTrinket.Value)
            {
                AppendWhere(string.Format("{0}", field), logicOperator);
            }
            else
            {
                AppendWhere(string.Format("not {0}", field), logicOperator);
            }
            return this;
        }

        public PredicateBuilder WhereNotEqual(SharedQuerySearchLogic logicOperator, string field, Trinket comparisonValue)
        {
            AppendWhere(string.Format("{0} != {1}", field, AddAndName(comparisonValue)), logicOperator);
            return this;
        }

        public PredicateBuilder WhereGreaterThan(SharedQuerySearchLogic logicOperator, string field, Trinket comparisonValue)
        {
            AppendWhere(string.Format("{0} > {1}", field, AddAndName(comparisonValue)), logicOperator);
            return this;
        }

        public PredicateBuilder WhereLessThan(SharedQuerySearchLogic logicOperator, string field, Trinket comparisonValue)
        {
            AppendWhere(string.Format("{0} < {1}", field, AddAndName(comparisonValue)), logicOperator);
            return this;
        }

        public PredicateBuilder WhereGreaterThanOrEquals(SharedQuerySearchLogic logicOperator, string field,
                                                         Trinket comparisonValue)
        {
            AppendWhere(string.Format("{0} >= {1}", field, AddAndName(comparisonValue)), logicOperator);
            return this;
        }

        public PredicateBuilder WhereLessThanOrEquals(SharedQuerySearchLogic logicOperator, string field,
                                                      Trinket comparisonValue)
        {
            AppendWhere(string.Format("{0} <= {1}", field, AddAndName(comparisonValue)), logicOperator);
            return this;
        }

        public PredicateBuilder WhereIsNull(SharedQuerySearchLogic logicOperator, string field)
        {
            // Null tests are written as a comparison with an empty-string trinket, through
            // WhereEquals here and WhereNotEqual below.
            return WhereEquals(logicOperator, field, new StringTrinket(string.Empty));
        }

        public PredicateBuilder WhereIsNotNull(SharedQuerySearchLogic logicOperator, string field)
        {
            return WhereNotEqual(logicOperator, field, new StringTrinket(string.Empty));
        }

        public PredicateBuilder OrderBy(List<SharedQuerySortPredicate> sortPredicates)
        {
            // A new builder is created on every call, so OrderBy replaces any earlier sort. If no
            // predicate has an order other than None, it stays empty and adds nothing to the
            // expression.
            OrderBuilder = new StringBuilder();
            if (sortPredicates == null || !sortPredicates.Any(o => o.OrderBy != SharedQuerySortOrder.None))
                return this;

            OrderBuilder.Append("ORDER BY");

            foreach (var predicate in sortPredicates.Where(o => o.OrderBy != SharedQuerySortOrder.None))
            {
                // After None entries are filtered out, any order other than Ascending emits DESC.
                // Keys are separated only by spaces, as in "ORDER BY Name ASC Age DESC".
                var order = predicate.OrderBy == SharedQuerySortOrder.Ascending ? "ASC" : "DESC";
                OrderBuilder.Append(string.Format(" {0} {1}", predicate.Code, order));
            }
            return this;
        }

        public PredicateBuilder Paging(int skip, int take)
        {
            // Appended as method calls after the parenthesized expression in Execute; for example,
            // Paging(20, 10) gives ".skip(20).take(10)".
            PagingBuilder = new StringBuilder(string.Format(".skip({0}).take({1})", skip, take));
            return this;
        }

        public TableTrinket Execute(TableTrinket table)
        {
            // With filter "A = T0", one ascending sort on A and Paging(0, 10), this gives "((__t
            // WHERE A = T0) ORDER BY A ASC ).skip(0).take(10)".
            var expr = string.Format("(({0} {1}) {2} ){3}", TABLE_NAME, WhereClause(), OrderBuilder, PagingBuilder);
            var e = new FlowScriptExpression(expr);
            return (TableTrinket)e.Evaluate(Trinkets.With(TABLE_NAME, table));
        }

        public int FilteredCount(TableTrinket table)
        {
            var expr = string.Format("({0} {1}).Count()", TABLE_NAME, WhereClause());
            var e = new FlowScriptExpression(expr);
            var result = e.Evaluate(Trinkets.With(TABLE_NAME, table));
            // The count comes back as a numeric trinket, and the cast truncates its decimal value
            // to an int.
            return (int)((NumericTrinket)result).DecimalValue;
        }

        #endregion public methods

        #region private methods

        private void AppendWhere(string expr, SharedQuerySearchLogic logicOperator)
        {
            // Any value other than And is treated as Or. The first condition gets no joining
            // operator, so the logic operator passed with it has no effect.
            string op = logicOperator == SharedQuerySearchLogic.And ? "And" : "Or";
            if (WhereBuilder.Length > 0)
                WhereBuilder.Append(string.Format(" {0} ", op));
            WhereBuilder.Append(expr);
        }

        private string AddAndName(Trinket trinket)
        {
            // Names follow the dictionary's count, so successive calls produce T0, T1, T2 in
            // order.
            var newName = "T" + Trinkets.Count;
            Trinkets.Add(newName, trinket);
            return newName;
        }

        private string WhereClause()
        {
            // An empty filter yields an empty string, so no WHERE keyword is emitted.
            return string.IsNullOrEmpty(WhereBuilder == null ? null : WhereBuilder.ToString())
                ? string.Empty
                : string.Format(" WHERE {0}", WhereBuilder);
        }

        #endregion private methods
    }
}
