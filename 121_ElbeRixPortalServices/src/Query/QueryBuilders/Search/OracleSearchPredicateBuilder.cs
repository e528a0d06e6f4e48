/*
 * Renders a search predicate tree as an Oracle SQL condition string. Each node is first checked by
 * QuerySecurityService. A node with child predicates becomes its children's conditions, rendered
 * by recursing into this same method, joined by its Logic word inside parentheses. A leaf picks a
 * SQL shape from its editor type, inferred from NativeType when unset, and then from its operator.
 * It writes Key straight into the text and passes the value through ParameterListBuilder, whose
 * returned token stands in for it. Editor and operator pairs with no case leave the result empty.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.Security;


namespace ElbeRix.Portal.Services.Query.QueryBuilders.Search
{
    public class OracleSearchPredicateBuilder : BaseSearchPredicateBuilder
    {
        protected override String StringifySearchPredicate(SearchPredicateDto searchPredicate)
        {
            // Stays empty for any editor and operator pair that no branch below handles, so the
            // method then returns an empty string.
            var result = String.Empty;


            // Runs on every node, groups included, before any text for that node is built.
            new QuerySecurityService().ValidateSearchPredicate(searchPredicate);


            // A group ignores its own Key and value. For example, Logic AND over children A and B
            // gives (A AND B), and nested groups nest their parentheses. Children render in list
            // order, so their parameters are registered in that order too.
            if (searchPredicate.Predicates.Count > 0)
            {
                return "(" + string.Join(String.Format(" {0} ", searchPredicate.Logic),
                           searchPredicate.Predicates.Select(StringifySearchPredicate)
                       ) + ")";

            }

            // The inferred editor is written back onto the DTO, so later code holding the same
            // object sees it.
            if (searchPredicate.Editor == EditorType.notdefined)
            {
                searchPredicate.Editor = GetEditorType(searchPredicate.NativeType);
            }



            // Compares dates only: TRUNC drops the time from the column. For a value shaped
            // YYYY-MM-DDThh:mm:ss, the first 10 characters give the date part.
            if (searchPredicate.Editor == EditorType.datetimepicker)
            {
                // The value is registered before the switch, so isnull and isnotnull also add a
                // parameter that their SQL doesn't reference.
                var p1 = ParameterListBuilder.AddParameter(searchPredicate.Value);

                switch (searchPredicate.Operator)
                {
                    case SearchOperator.gte:
                        result = "TRUNC(" + searchPredicate.Key + ") >= TRUNC(TO_DATE(SUBSTR(" + p1 + ", 1, 10), 'YYYY-MM-DD'))";
                        break;
                    case SearchOperator.lte:
                        result = "TRUNC(" + searchPredicate.Key + ") <= TRUNC(TO_DATE(SUBSTR(" + p1 + ", 1, 10), 'YYYY-MM-DD'))";
                        break;
                    // Unlike the other comparisons here, gt takes the first 19 characters and
                    // doesn't truncate them. The truncated column is therefore compared with the
                    // value's full date and time.
                    case SearchOperator.gt:
                        result = "TRUNC(" + searchPredicate.Key + ") > TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
                        break;
                    case SearchOperator.lt:
                        result = "TRUNC(" + searchPredicate.Key + ") < TRUNC(TO_DATE(SUBSTR(" + p1 + ", 1, 10), 'YYYY-MM-DD'))";
                        break;
                    case SearchOperator.eq:
                        result = "TRUNC(" + searchPredicate.Key + ") = TRUNC(TO_DATE(SUBSTR(" + p1 + ", 1, 10), 'YYYY-MM-DD'))";
                        break;
                    case SearchOperator.neq:
                        result = "TRUNC(" + searchPredicate.Key + ") <> TRUNC(TO_DATE(SUBSTR(" + p1 + ", 1, 10), 'YYYY-MM-DD'))";
                        break;
                    // The null checks never use the bound value, and UPPER doesn't change whether
                    // the column is null.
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
                // Compares times only. SUBSTR from position 12 skips the 11 characters
                // YYYY-MM-DDT, leaving hh:mm:ss for a 19-character value. That text is compared
                // with the column formatted the same way, and because both are fixed-width and
                // zero-padded, text order matches time order.
                var p1 = ParameterListBuilder.AddParameter(searchPredicate.Value);

                switch (searchPredicate.Operator)
                {
                    case SearchOperator.gte:
                        result = "to_char(" + searchPredicate.Key + ",'HH24:MI:SS') >= SUBSTR(" + p1 + ", 12, 19)";
                        break;
                    case SearchOperator.lte:
                        result = "to_char(" + searchPredicate.Key + ",'HH24:MI:SS') <= SUBSTR(" + p1 + ", 12, 19)";
                        break;
                    case SearchOperator.gt:
                        result = "to_char(" + searchPredicate.Key + ",'HH24:MI:SS') > SUBSTR(" + p1 + ", 12, 19)";
                        break;
                    case SearchOperator.lt:
                        result = "to_char(" + searchPredicate.Key + ",'HH24:MI:SS') < SUBSTR(" + p1 + ", 12, 19)";
                        break;
                    case SearchOperator.eq:
                        result = "to_char(" + searchPredicate.Key + ",'HH24:MI:SS') = SUBSTR(" + p1 + ", 12, 19)";
                        break;
                    case SearchOperator.neq:
                        result = "to_char(" + searchPredicate.Key + ",'HH24:MI:SS') <> SUBSTR(" + p1 + ", 12, 19)";
                        break;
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
                // Compares the full date and time with no truncation. The first 19 characters are
                // parsed with a literal T between the date and the time.
                var p1 = ParameterListBuilder.AddParameter(searchPredicate.Value);

                switch (searchPredicate.Operator)
                {
                    case SearchOperator.gte:
                        result = searchPredicate.Key + " >= TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
                        break;
                    case SearchOperator.lte:
                        result = searchPredicate.Key + " <= TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
                        break;
                    case SearchOperator.gt:
                        result = searchPredicate.Key + " > TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
                        break;
                    case SearchOperator.lt:
                        result = searchPredicate.Key + " < TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
                        break;
                    case SearchOperator.eq:
                        result = searchPredicate.Key + " = TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
                        break;
                    case SearchOperator.neq:
                        result = searchPredicate.Key + " <> TO_DATE(SUBSTR(" + p1 + ", 1, 19), 'YYYY-MM-DD\"T\"HH24:MI:SS')";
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


                // Each case registers its own parameter, so only operators that read the value add
                // one. UPPER on both sides makes every match case-insensitive.
                switch (searchPredicate.Operator)
                {
                    // Wildcards are added around the value before binding, so contains with abc
                    // binds %abc%. Any % or _ inside the value also act as LIKE wildcards.
                    case SearchOperator.eq_contains:
                        var p1 = ParameterListBuilder.AddParameter("%" + searchPredicate.Value + "%");

                        result = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + p1 + ")";
                        break;

                    case SearchOperator.neq_not_contains:

                        var p2 = ParameterListBuilder.AddParameter("%" + searchPredicate.Value + "%");

                        result = "UPPER(" + searchPredicate.Key + ") NOT Like UPPER(" + p2 + ")";
                        break;
                    // startswith binds abc% and endswith binds %abc, both compared under UPPER.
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
                    // isempty and isnotempty compare against an inline empty literal and bind
                    // nothing.
                    case SearchOperator.isempty:
                        result = "UPPER(" + searchPredicate.Key + ") = ''";
                        break;

                    case SearchOperator.isnotempty:
                        result = "UPPER(" + searchPredicate.Key + ") <> ''";
                        break;

                }



            }
            else if (searchPredicate.Editor == EditorType.dropdown || searchPredicate.Editor == EditorType.valueinstance)
            {
                // Dropdown and value-instance values are compared exactly as bound, with no case
                // folding or date parsing. The trailing spaces that some cases append don't change
                // the condition.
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
                    // The value is mapped to a literal written inline rather than bound. Any value
                    // other than true, in any letter case, counts as false.
                    case SearchOperator.eq:
                        string p;
                        // A NativeType of string in any case, or a null NativeType, gives TRUE or
                        // FALSE. Any other NativeType gives 1 or 0. For example, the value True
                        // with NativeType Int32 gives Key = '1'.
                        if(searchPredicate.NativeType != null)
                        {
                            if (searchPredicate.NativeType.ToLower() == "string")
                            {
                                p = "FALSE";
                                if (searchPredicate.Value.ToLower() == "true")
                                    p = "TRUE"; 
                            }
                            else
                            {
                                p = "0";
                                if (searchPredicate.Value.ToLower() == "true")
                                p = "1"; 
                            }
                        }
                        else
                        {
                            p = "FALSE";
                            if (searchPredicate.Value.ToLower() == "true")
                                p = "TRUE"; 
                        }
                        
                       

                        result = searchPredicate.Key + " = '" + p + "'";

                        break;

                    // Every operator other than eq yields Key = 0 without reading the value.
                    default:
                        result = searchPredicate.Key + " = 0";
                        break;

                }
            }

            // A group's text has already been returned above, so this holds either the single leaf
            // condition or an empty string.
            return result;
        }
    }
}
