/*
 * Turns a list of search predicate DTOs into a SQL WHERE clause by choosing a joining keyword and
 * calling the abstract StringifySearchPredicate once per top-level predicate, which subclasses
 * implement. Subclasses map native type names with GetEditorType and bind values through
 * ParameterListBuilder, so that property must be assigned before any predicate is stringified.
 */
using ElbeRix.Portal.DTO.DataSource;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.Query.QueryBuilders.Search
{
    public abstract class BaseSearchPredicateBuilder
    {
        public ParameterListBuilder ParameterListBuilder { get; set; }

        protected abstract string StringifySearchPredicate(SearchPredicateDto searchPredicate);

        /// <summary>
        /// Case-sensitive lookup: any name outside the switch, such as "int32" or "Object", keeps
        /// the initial String editor.
        /// </summary>
        protected EditorType GetEditorType(string nativeType)
        {
            var editor = EditorType.String;

            switch (nativeType)
            {
                case "Boolean":

                    editor = EditorType.Boolean;

                    break;

                case "Byte":
                case "Double":
                case "Single":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                case "Int16":
                case "Int32":
                case "Int64":
                case "SByte":

                    editor = EditorType.Number;

                    break;

                case "Char":
                case "Guid":
                case "String":
                case "TimeSpan":

                    editor = EditorType.String;

                    break;

                case "DateTime":

                    editor = EditorType.DateTime;

                    break;

                case "Decimal":

                    editor = EditorType.Decimal;

                    break;
            }

            return editor;
        }

        /// <summary>
        /// Null or empty input yields an empty string, never a bare WHERE. Example: leaves A
        /// (Editor Oh) and B with no children give " WHERE a OR b", but if A has one child the
        /// joiner stays AND.
        /// </summary>
        public string StringifySearchPredicates(List<SearchPredicateDto> searchPredicates)
        {
            if (searchPredicates != null)
            {
                var concatenation = "AND";

                // This check runs before Select calls StringifySearchPredicate, which matters
                // because Db2SearchPredicateBuilder writes a resolved editor over Oh in the DTO
                // itself.
                if (searchPredicates.Exists(x => x.Editor == EditorType.Oh))
                {
                    if (searchPredicates.TrueForAll(x => x.Predicates.Count == 0))
                    {
                        concatenation = "OR";
                    }
                }

                if (searchPredicates.Count > 0)
                {
                    return $" WHERE {string.Join($" {concatenation} ", searchPredicates.Select(StringifySearchPredicate))}";
                }
            }

            return string.Empty;
        }
    }
}
