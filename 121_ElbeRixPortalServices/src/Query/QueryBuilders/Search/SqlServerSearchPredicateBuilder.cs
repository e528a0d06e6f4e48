/*
 * Renders a search predicate tree as a SQL Server condition string. Each node is validated by
 * QuerySecurityService. A node with child predicates becomes its children's conditions, rendered
 * by recursing into this method, joined by its Logic word inside parentheses. A leaf chooses a SQL
 * shape by editor type, inferred from NativeType when unset, and then by operator, writing Key
 * straight into the text and binding the value through ParameterListBuilder. Date values are bound
 * as text with T replaced by a space, leaving SQL Server to convert them.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.Security;


namespace ElbeRix.Portal.Services.Query.QueryBuilders.Search
{
    public class SqlServerSearchPredicateBuilder : BaseSearchPredicateBuilder
    {
        protected override String StringifySearchPredicate(SearchPredicateDto searchPredicate)
        {
            // Left empty when the editor and operator match no case below.
            var result = String.Empty;


            // Checked on every node, groups included, before any text for that node is produced.
            new QuerySecurityService().ValidateSearchPredicate(searchPredicate);


            // For example, Logic OR over children A and B returns (A OR B). Children render in
            // list order, which is also the order in which their parameters are registered.
            if (searchPredicate.Predicates.Count > 0)
            {
                return "(" + string.Join(String.Format(" {0} ", searchPredicate.Logic),
                           searchPredicate.Predicates.Select(StringifySearchPredicate)
                       ) + ")";
            }


            // The inferred editor is stored on the DTO itself, not just used locally.
            if (searchPredicate.Editor == EditorType.notdefined)
            {
                searchPredicate.Editor = GetEditorType(searchPredicate.NativeType);
            }



            if (searchPredicate.Editor == EditorType.datetimepicker)
            {
                // Every T becomes a space, so a value shaped YYYY-MM-DDThh:mm:ss is bound as
                // YYYY-MM-DD hh:mm:ss. The parameter is added before the switch, even for the null
                // checks that don't use it.
                var x = searchPredicate.Value.Replace("T", " ");

                var p1 = ParameterListBuilder.AddParameter(x);

                switch (searchPredicate.Operator)
                {
                    // The range operators compare the column with the full date and time.
                    case SearchOperator.gte:


                        result = searchPredicate.Key + " >= " + p1;

                        break;
                    case SearchOperator.lte:

                        result = searchPredicate.Key + " <= " + p1;

                        break;
                    case SearchOperator.gt:


                        result = searchPredicate.Key + " > " + p1;

                        break;
                    case SearchOperator.lt:


                        result = searchPredicate.Key + " < " + p1;

                        break;
                    // eq and neq cast both sides to DATE, so any time of day on the same calendar
                    // day matches.
                    case SearchOperator.eq:


                        result = "CAST(" + searchPredicate.Key + " AS DATE) = CAST(" + p1 + " AS DATE)";

                        break;
                    case SearchOperator.neq:


                        result = "CAST (" + searchPredicate.Key + " AS DATE) <> CAST(" + p1 + " AS DATE)";

                        break;
                    case SearchOperator.isnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NULL";
                        break;
                    case SearchOperator.isnotnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                        break;

                }

            }
            else if (searchPredicate.Editor == EditorType.timepicker)
            {
                // Here the value keeps its T. SUBSTRING from position 12 skips YYYY-MM-DDT and
                // yields hh:mm:ss for a 19-character value, which is compared with the column cast
                // to time.
                var p1 = ParameterListBuilder.AddParameter(searchPredicate.Value);


                switch (searchPredicate.Operator)
                {
                    case SearchOperator.gte:


                        result = "CAST(" + searchPredicate.Key + " as time) >= SUBSTRING(" + p1 + ", 12, 19)";

                        break;
                    case SearchOperator.lte:

                        result = "CAST(" + searchPredicate.Key + " as time) <= SUBSTRING(" + p1 + ", 12, 19)";

                        break;
                    case SearchOperator.gt:


                        result = "CAST(" + searchPredicate.Key + " as time) > SUBSTRING(" + p1 + ", 12, 19)";

                        break;
                    case SearchOperator.lt:


                        result = "CAST(" + searchPredicate.Key + " as time) < SUBSTRING(" + p1 + ", 12, 19)";

                        break;
                    case SearchOperator.eq:


                        result = "CAST(" + searchPredicate.Key + " as time) = SUBSTRING(" + p1 + ", 12, 19)";

                        break;
                    case SearchOperator.neq:


                        result = "CAST(" + searchPredicate.Key + " as time) <> SUBSTRING(" + p1 + ", 12, 19)";

                        break;

                    // The null checks wrap the column in UPPER, which doesn't change its nullness,
                    // and leave the bound parameter unused.
                    case SearchOperator.isnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NULL";
                        break;
                    case SearchOperator.isnotnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                        break;

                }

            }
            else if (searchPredicate.Editor == EditorType.datetimestampeditor)
            {
                // Uses the same T replacement as the date-time picker, but here every comparison
                // except eq uses the full value.
                var x = searchPredicate.Value.Replace("T", " ");

                var p1 = ParameterListBuilder.AddParameter(x);


                switch (searchPredicate.Operator)
                {
                    case SearchOperator.gte:


                        result = searchPredicate.Key + " >= " + p1;

                        break;
                    case SearchOperator.lte:

                        result = searchPredicate.Key + " <= " + p1;

                        break;
                    case SearchOperator.gt:


                        result = searchPredicate.Key + " > " + p1;

                        break;
                    case SearchOperator.lt:


                        result = searchPredicate.Key + " < " + p1;

                        break;
                    // eq formats the column to minute precision as yyyy-MM-dd HH:mm and compares
                    // that text with the whole bound value. Only a 16-character value of that
                    // exact shape can match.
                    case SearchOperator.eq:


                        result = "FORMAT(" + searchPredicate.Key + ", 'yyyy-MM-dd HH:mm') = " + p1;

                        break;
                    case SearchOperator.neq:


                        result = searchPredicate.Key + " <> " + p1;

                        break;
                    case SearchOperator.isnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NULL";
                        break;
                    case SearchOperator.isnotnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                        break;

                }
            }
            else if (searchPredicate.Editor == EditorType.stringeditor)
            {
                // Each case binds its own parameter, so only operators that read the value add
                // one. UPPER on both sides makes the match case-insensitive.
                switch (searchPredicate.Operator)
                {
                    // Wildcards wrap the value before binding: contains abc binds %abc%,
                    // startswith binds abc% and endswith binds %abc. Any % or _ in the value act
                    // as wildcards too.
                    case SearchOperator.eq_contains:
                        var p1 = ParameterListBuilder.AddParameter("%" + searchPredicate.Value + "%");
                        result = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + p1 + ")";
                        break;

                    case SearchOperator.neq_not_contains:

                        var p2 = ParameterListBuilder.AddParameter("%" + searchPredicate.Value + "%");
                        result = "UPPER(" + searchPredicate.Key + ") NOT Like UPPER(" + p2 + ")";
                        break;
                    case SearchOperator.startswith:

                        var p3 = ParameterListBuilder.AddParameter(searchPredicate.Value + "%");

                        result = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + p3 + ")";

                        break;
                    case SearchOperator.endswith:

                        var p4 = ParameterListBuilder.AddParameter("%" + searchPredicate.Value);
                        result = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + p4 + ")";

                        break;
                    case SearchOperator.eq:

                        var p5 = ParameterListBuilder.AddParameter(searchPredicate.Value);

                        result = "UPPER(" + searchPredicate.Key + ") = UPPER(" + p5 + ")";

                        break;
                    case SearchOperator.neq:

                        var p6 = ParameterListBuilder.AddParameter(searchPredicate.Value);
                        result = "UPPER(" + searchPredicate.Key + ") <> UPPER(" + p6 + ")";

                        break;

                    case SearchOperator.isnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NULL";
                        break;

                    case SearchOperator.isnotnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                        break;

                    // isempty and isnotempty bind nothing and compare with an inline empty
                    // literal.
                    case SearchOperator.isempty:
                        result = "UPPER(" + searchPredicate.Key + ") = '' ";
                        break;

                    case SearchOperator.isnotempty:
                        result = "UPPER(" + searchPredicate.Key + ") <> '' ";
                        break;

                }



            }
            else if (searchPredicate.Editor == EditorType.dropdown || searchPredicate.Editor == EditorType.valueinstance)
            {
                // The value is bound once before the switch and compared as is, with no case
                // folding; the null checks ignore it.
                var p1 = ParameterListBuilder.AddParameter(searchPredicate.Value);
                switch (searchPredicate.Operator)
                {
                    case SearchOperator.eq:

                        result = searchPredicate.Key + " = " + p1;

                        break;

                    case SearchOperator.neq:

                        result = searchPredicate.Key + " <> " + p1 + " ";
                        break;

                    case SearchOperator.lt:

                        result = searchPredicate.Key + " < " + p1 + " ";
                        break;

                    case SearchOperator.gt:

                        result = searchPredicate.Key + " > " + p1 + " ";
                        break;

                    case SearchOperator.lte:

                        result = searchPredicate.Key + " <= " + p1 + " ";
                        break;
                    case SearchOperator.gte:

                        result = searchPredicate.Key + " >= " + p1 + " ";
                        break;

                    case SearchOperator.isnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NULL";
                        break;

                    case SearchOperator.isnotnull:
                        result = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                        break;

                }

            }
            else if (searchPredicate.Editor == EditorType.checkbox)
            {


                switch (searchPredicate.Operator)
                {
                    // Unlike the Oracle builder, this one doesn't consult NativeType. The value
                    // true in any letter case gives Key = '1' and anything else gives Key = '0',
                    // written inline rather than bound.
                    case SearchOperator.eq:


                        var p = "0";

                        if (searchPredicate.Value.ToLower() == "true")
                            p = "1";


                        result = searchPredicate.Key + " = '" + p + "'";

                        break;

                    // Any operator other than eq gives Key = 0 without reading the value.
                    default:
                        result = searchPredicate.Key + " = 0";
                        break;

                }
            }

            // Holds the single leaf condition, or an empty string when nothing matched.
            return result;
        }
    }
}
