/*
 * Translates grid filter, sort, column-type and translation-type strings into the portal's enums
 * and search predicate DTOs. MapSearchPredicate walks each where clause, its predicates and their
 * sub-predicates. For each one it looks up the field's column to pick an editor and a native type,
 * and reformats date values. After each where clause, EnsureValidTypeAndFormat normalizes every
 * top-level predicate gathered so far. The Get methods are plain lookups that fall back to a
 * default on unknown input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Services;

public class PredicateMappingService : IPredicateMappingService
{
    public SearchOperator GetOperator(string predicateOperator)
    {
        // Matching ignores case. Null or unrecognized operators fall back to contains, and
        // "notnull" is accepted as an alias of isnotnull.
        switch (predicateOperator?.ToLower())
        {
            case "equal":
                return SearchOperator.eq;
            case "notequal":
                return SearchOperator.neq;
            case "startswith":
                return SearchOperator.startswith;
            case "endswith":
                return SearchOperator.endswith;
            case "contains":
                return SearchOperator.contains;
            case "greaterthan":
                return SearchOperator.gt;
            case "greaterthanorequal":
                return SearchOperator.gte;
            case "lessthan":
                return SearchOperator.lt;
            case "lessthanorequal":
                return SearchOperator.lte;
            case "isnull":
                return SearchOperator.isnull;
            case "isnotnull":
                return SearchOperator.isnotnull;
            case "==":
                return SearchOperator.EqualType;
            case "!=":
                return SearchOperator.NotEqualType;
            case "notnull":
                return SearchOperator.isnotnull;
            default:
                return SearchOperator.contains;
        }
    }

    public SortOrder GetSortOrder(string sortOrder)
    {
        // Matching is case-sensitive; anything other than "Ascending", null included, sorts
        // descending.
        switch (sortOrder)
        {
            case "Ascending":
                return SortOrder.asc;
            case "Descending":
                return SortOrder.desc;
            default:
                return SortOrder.desc;
        }
    }
    
    public EditorType GetEditor(string columnType)
    {
        // Unknown or null column types fall back to Text.
        switch (columnType)
        {
            case "Numeric":
                return EditorType.Numeric;
            case "Decimal":
                return EditorType.Decimal;
            case "Date":
                return EditorType.Date;
            case "Time":
                return EditorType.Time;
            case "DateTime":
                return EditorType.DateTime;
            case "Checkbox":
                return EditorType.Checkbox;
            default:
                return EditorType.Text;
        }
    }

    public TranslationType GetTranslationTyper(string translationType)
    {
        // Unrecognized or null translation types select All.
        switch (translationType)
        {
            case "Label":
                return TranslationType.Label;
            case "Portal":
                return TranslationType.Portal;
            case "NavigationItem":
                return TranslationType.NavigationItem;
            case "PortletContainer":
                return TranslationType.PortletContainer;
            case "Portlet":
                return TranslationType.Portlet;
            default:
                return TranslationType.All;
        }
    }

    public List<SearchPredicateDto> MapSearchPredicate(List<SyncfusionWhere> where, List<SyncfusionFilterColumn> filteredColumns)
    {
        List<SearchPredicateDto> mappedPredicatesList = new List<SearchPredicateDto>();
            
        foreach (var item in where)
        {
            foreach (var predicate in item.Predicates)
            {
                // The editor comes from the first column whose name equals the field; with no such
                // column the type is null and the editor is Text.
                var editor = GetEditor(filteredColumns.FirstOrDefault(x => x.Name == predicate.Field)
                    ?.ColumnType);
                var value = predicate.Value;
                    
                // Logic is AND only for the exact condition "and"; any other value, null included,
                // gives OR.
                var searchPredicateDto = new SearchPredicateDto()
                {
                    Key = predicate.Field ?? string.Empty,
                    Value =value,
                    Operator = GetOperator(predicate.Operator),
                    Editor = editor,
                    NativeType = filteredColumns.FirstOrDefault(x => x.Name == predicate.Field)?.ColumnType,
                    Logic = predicate.Condition == "and" ? SearchLogic.AND : SearchLogic.OR
                };

                // Sub-predicates take their Logic from the parent's condition, not from their own.
                foreach (var subPredicate in predicate.Predicates)
                {
                    var subEditor = GetEditor(filteredColumns.FirstOrDefault(x => x.Name == subPredicate.Field)
                        ?.ColumnType);

                    // Date sub-values are rewritten with seconds; a null value becomes
                    // DateTime.MinValue, and unparsable text throws FormatException under the
                    // current culture.
                    if (subEditor == EditorType.DateTime || subEditor == EditorType.Date)
                    {
                        var format = "yyyy-MM-ddTHH:mm:ss";
                        var subValue = Convert.ToDateTime(subPredicate.Value).ToString(format);
                        searchPredicateDto.Predicates.Add(new SearchPredicateDto
                        {
                            Key = subPredicate.Field,
                            Value = subValue,
                            Operator = GetOperator(subPredicate.Operator),
                            Editor = subEditor,
                            NativeType = filteredColumns.FirstOrDefault(x => x.Name == subPredicate.Field)
                                ?.ColumnType,
                            Logic = predicate.Condition == "and" ? SearchLogic.AND : SearchLogic.OR
                        });
                    }
                    else
                        searchPredicateDto.Predicates.Add(new SearchPredicateDto
                        {
                            Key = subPredicate.Field,
                            Value = subPredicate.Value,
                            Operator = GetOperator(subPredicate.Operator),
                            Editor = subEditor,
                            NativeType = filteredColumns.FirstOrDefault(x => x.Name == subPredicate.Field)
                                ?.ColumnType,
                            Logic = predicate.Condition == "and" ? SearchLogic.AND : SearchLogic.OR
                        });
                }
                mappedPredicatesList.Add(searchPredicateDto);
            }
            // This runs after every where clause over the whole list, so top-level predicates from
            // earlier clauses are reformatted again; nested sub-predicates keep their seconds
            // format.
            EnsureValidTypeAndFormat(mappedPredicatesList);
        }

        return mappedPredicatesList;
    }

    public void EnsureValidTypeAndFormat(List<SearchPredicateDto> mappedPredicatesList)
    {
        // A null or empty list is returned untouched.
        if (mappedPredicatesList == null || mappedPredicatesList.Count == 0) return;
        mappedPredicatesList.ForEach(mappedPredicate =>
        {
            switch (mappedPredicate.Editor)
            {
                case EditorType.DateTime:
                case EditorType.Date:
                    // Top-level date values are cut to minutes, so any seconds from the input are
                    // dropped.
                    var format = "yyyy-MM-ddTHH:mm";
                    mappedPredicate.Value = Convert.ToDateTime(mappedPredicate.Value).ToString(format);
                    break;
                // GetEditor never yields Lov, so this case only applies to lists built by other
                // callers; a Lov predicate without a native type is downgraded to Text.
                case EditorType.Lov:
                    if (mappedPredicate.NativeType == null)
                        mappedPredicate.Editor = EditorType.Text;
                    break;
            }
        });
    }
}
