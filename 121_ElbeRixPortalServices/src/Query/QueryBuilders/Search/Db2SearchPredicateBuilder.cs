/*
 * Renders one search predicate, and recursively its children, as a SQL condition string. A node
 * with children becomes a parenthesised group joined by its Logic value. A leaf is rendered by a
 * branch chosen from its Editor, after an Oh editor is replaced using GetEditorType. Leaf values
 * other than Boolean ones go through the inherited ParameterListBuilder, whose returned reference
 * is spliced into the text, while Key is written in unchanged. Every node, group or leaf, is
 * passed to QuerySecurityService.ValidateSearchPredicate before anything is built for it.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.Security;
using System.Linq;

namespace ElbeRix.Portal.Services.Query.QueryBuilders.Search
{
    public class Db2SearchPredicateBuilder : BaseSearchPredicateBuilder
    {
        /// <summary>
        /// Returns an empty string when the editor has no branch here or the operator is missing
        /// from a branch's switch, because predicate starts empty and nothing overwrites it.
        /// </summary>
        protected override string StringifySearchPredicate(SearchPredicateDto searchPredicate)
        {
            var predicate = string.Empty;

            // Runs for group nodes as well as leaves, and again for each child reached through the
            // recursive Select below.
            new QuerySecurityService().ValidateSearchPredicate(searchPredicate);

            if (searchPredicate.Predicates.Count > 0)
            {
                // Example: children x and y with Logic AND give "(x AND y)"; nested groups nest
                // their parentheses, and each child may add its own parameters in the order the
                // children are visited.
                predicate = $"({string.Join($" {searchPredicate.Logic} ", searchPredicate.Predicates.Select(StringifySearchPredicate))})";
            }
            else
            {
                if (searchPredicate.Editor == EditorType.Oh)
                {
                    // The resolved editor is stored back into the DTO, so the caller's object
                    // changes and a later pass over it no longer sees Oh.
                    searchPredicate.Editor = GetEditorType(searchPredicate.NativeType);
                }

                if (searchPredicate.Editor == EditorType.DateTimeOffset)
                {
                    // Turns an ISO 8601 style value with a 'T' between date and time into one with
                    // a space; Replace swaps every 'T' in the string, not only that one.
                    var value = searchPredicate.Value.Replace("T", " ");
                    var valueRef = ParameterListBuilder.AddParameter(value);

                    // Comparison operators place the parameter reference after Key; IsNull and
                    // IsNotNull ignore the value and test UPPER(Key) against NULL.
                    switch (searchPredicate.Operator)
                    {
                        case SearchOperator.GreaterOrEqual:
                            predicate = searchPredicate.Key + " >= " + valueRef;
                            break;

                        case SearchOperator.LessOrEqual:
                            predicate = searchPredicate.Key + " <= " + valueRef;
                            break;

                        case SearchOperator.GreaterThan:
                            predicate = searchPredicate.Key + " > " + valueRef;
                            break;

                        case SearchOperator.LessThan:
                            predicate = searchPredicate.Key + " < " + valueRef;
                            break;

                        case SearchOperator.Equal:
                            predicate = searchPredicate.Key + " = " + valueRef;
                            break;
                        
                        case SearchOperator.NotEqual:
                            predicate = searchPredicate.Key + " <> " + valueRef;
                            break;

                        case SearchOperator.IsNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NULL";
                            break;

                        case SearchOperator.IsNotNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                            break;
                    }
                }
                else if (searchPredicate.Editor == EditorType.TimeSpan)
                {
                    // TimeSpan values are bound as given, without the 'T' replacement used by the
                    // date branches.
                    var valueRef = ParameterListBuilder.AddParameter(searchPredicate.Value);

                    // Key is cast to time and compared with the characters of the bound value from
                    // position 12 for a length of 19, so only that slice of Value takes part in
                    // each comparison.
                    switch (searchPredicate.Operator)
                    {
                        case SearchOperator.GreaterOrEqual:
                            predicate = "CAST(" + searchPredicate.Key + " as time) >= SUBSTRING(" + valueRef + ", 12, 19)";
                            break;

                        case SearchOperator.LessOrEqual:
                            predicate = "CAST(" + searchPredicate.Key + " as time) <= SUBSTRING(" + valueRef + ", 12, 19)";
                            break;

                        case SearchOperator.GreaterThan:
                            predicate = "CAST(" + searchPredicate.Key + " as time) > SUBSTRING(" + valueRef + ", 12, 19)";
                            break;

                        case SearchOperator.LessThan:
                            predicate = "CAST(" + searchPredicate.Key + " as time) < SUBSTRING(" + valueRef + ", 12, 19)";
                            break;

                        case SearchOperator.Equal:
                            predicate = "CAST(" + searchPredicate.Key + " as time) = SUBSTRING(" + valueRef + ", 12, 19)";
                            break;

                        case SearchOperator.NotEqual:
                            predicate = "CAST(" + searchPredicate.Key + " as time) <> SUBSTRING(" + valueRef + ", 12, 19)";
                            break;

                        case SearchOperator.IsNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NULL";
                            break;

                        case SearchOperator.IsNotNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                            break;
                    }
                }
                else if (searchPredicate.Editor == EditorType.DateTime)
                {
                    // Same handling as the DateTimeOffset branch: each 'T' becomes a space and the
                    // result is bound once.
                    var value = searchPredicate.Value.Replace("T", " ");
                    var valueRef = ParameterListBuilder.AddParameter(value);

                    switch (searchPredicate.Operator)
                    {
                        case SearchOperator.GreaterOrEqual:
                            predicate = searchPredicate.Key + " >= " + valueRef;
                            break;

                        case SearchOperator.LessOrEqual:
                            predicate = searchPredicate.Key + " <= " + valueRef;
                            break;

                        case SearchOperator.GreaterThan:
                            predicate = searchPredicate.Key + " > " + valueRef;
                            break;

                        case SearchOperator.LessThan:
                            predicate = searchPredicate.Key + " < " + valueRef;
                            break;

                        case SearchOperator.Equal:
                            predicate = searchPredicate.Key + " = " + valueRef;
                            break;

                        case SearchOperator.NotEqual:
                            predicate = searchPredicate.Key + " <> " + valueRef;
                            break;

                        case SearchOperator.IsNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NULL";
                            break;

                        case SearchOperator.IsNotNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                            break;
                    }
                }
                else if (searchPredicate.Editor == EditorType.String)
                {
                    // Every comparison wraps both the column and the parameter in UPPER, so
                    // matching ignores case; each case binds its own parameter, so IsNull,
                    // IsNotNull, IsEmpty and IsNotEmpty add none.
                    switch (searchPredicate.Operator)
                    {
                        case SearchOperator.Contains:
                            // Example: Value "abc" binds "%abc%", giving UPPER(Key) Like
                            // UPPER(ref), which matches "xABCx"; NotContains below binds the same
                            // pattern under NOT Like.
                            var searchStrLikeOcur = ParameterListBuilder.AddParameter("%" + searchPredicate.Value + "%");

                            predicate = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + searchStrLikeOcur + ")";
                            break;

                        case SearchOperator.NotContains:
                            var searchStrNotLikeOcur = ParameterListBuilder.AddParameter("%" + searchPredicate.Value + "%");

                            predicate = "UPPER(" + searchPredicate.Key + ") NOT Like UPPER(" + searchStrNotLikeOcur + ")";
                            break;

                        case SearchOperator.StartsWith:
                            // Value "abc" binds "abc%", so only text beginning with it matches.
                            var searchStrLikeStarts = ParameterListBuilder.AddParameter(searchPredicate.Value + "%");

                            predicate = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + searchStrLikeStarts + ")";
                            break;

                        case SearchOperator.EndsWith:
                            // Binds "%abc" for Value "abc", anchoring the match at the end.
                            var searchStrLikeEnds = ParameterListBuilder.AddParameter("%" + searchPredicate.Value);

                            predicate = "UPPER(" + searchPredicate.Key + ") Like UPPER(" + searchStrLikeEnds + ")";
                            break;

                        case SearchOperator.Equal:
                            // Equal and NotEqual bind Value unchanged, with no wildcard added.
                            var searchStrLike = ParameterListBuilder.AddParameter(searchPredicate.Value);

                            predicate = "UPPER(" + searchPredicate.Key + ") = UPPER(" + searchStrLike + ")";
                            break;

                        case SearchOperator.NotEqual:
                            var searchStrNotEqual = ParameterListBuilder.AddParameter(searchPredicate.Value);

                            predicate = "UPPER(" + searchPredicate.Key + ") <> UPPER(" + searchStrNotEqual + ")";
                            break;

                        case SearchOperator.IsNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NULL";
                            break;

                        case SearchOperator.IsNotNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                            break;

                        case SearchOperator.IsEmpty:
                            // Compares with the empty string literal, which is not the same test
                            // as IsNull above.
                            predicate = "UPPER(" + searchPredicate.Key + ") = ''";
                            break;

                        case SearchOperator.IsNotEmpty:
                            predicate = "UPPER(" + searchPredicate.Key + ") <> ''";
                            break;
                    }
                }
                else if (searchPredicate.Editor == EditorType.Number || searchPredicate.Editor == EditorType.Decimal)
                {
                    // The raw Value string is bound; this code does no numeric parsing of it for
                    // either Number or Decimal.
                    var valueRef = ParameterListBuilder.AddParameter(searchPredicate.Value);

                    switch (searchPredicate.Operator)
                    {
                        case SearchOperator.Equal:
                            predicate = searchPredicate.Key + " = " + valueRef;
                            break;

                        case SearchOperator.NotEqual:
                            predicate = searchPredicate.Key + " <> " + valueRef + " ";
                            break;

                        case SearchOperator.LessThan:
                            predicate = searchPredicate.Key + " < " + valueRef + " ";
                            break;

                        case SearchOperator.GreaterThan:
                            predicate = searchPredicate.Key + " > " + valueRef + " ";
                            break;

                        case SearchOperator.LessOrEqual:
                            predicate = searchPredicate.Key + " <= " + valueRef + " ";
                            break;

                        case SearchOperator.GreaterOrEqual:
                            predicate = searchPredicate.Key + " >= " + valueRef + " ";
                            break;

                        case SearchOperator.IsNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NULL";
                            break;

                        case SearchOperator.IsNotNull:
                            predicate = "UPPER(" + searchPredicate.Key + ") IS NOT NULL";
                            break;
                    }
                }
                else if (searchPredicate.Editor == EditorType.Boolean)
                {
                    // Only Equal and NotEqual use the value; any other operator always compares the
                    // column to 0.
                    if (searchPredicate.Operator == SearchOperator.Equal || searchPredicate.Operator == SearchOperator.NotEqual)
                    {
                        // Value itself is never bound or inserted in this branch; only the literal
                        // '0' or '1' reaches the SQL.
                        var sqlValue = "0";

                        // (true).ToString() is "True" and == is case-sensitive, so "True" gives
                        // '1' while "true", "False", null or anything else gives '0'.
                        if (searchPredicate.Value == (true).ToString())
                        {
                            sqlValue = "1";
                        }

                        // Example: Key Active with NotEqual and Value "True" yields "Active <>
                        // '1'"; Equal with Value "False" yields "Active = '0'".
                        predicate = searchPredicate.Key + (searchPredicate.Operator == SearchOperator.NotEqual ? " <> " : " = ") + "'" + sqlValue + "'";
                    }
                    else
                    {
                        predicate = searchPredicate.Key + " = 0";
                    }
                }
            }

            return predicate;
        }
    }
}
