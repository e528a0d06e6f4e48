/*
 * Declares converting string codes into search operators, sort orders, editor types and
 * translation types. It also turns Syncfusion where clauses and filtered columns into
 * SearchPredicateDto lists and validates predicate types and formats.
 */
namespace Elberix.Flow.Client.Portal2.Services;

using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using System.Collections.Generic;

public interface IPredicateMappingService
{
  SearchOperator GetOperator(string predicateOperator);
  SortOrder GetSortOrder(string sortOrder);
  EditorType GetEditor(string columnType);
  TranslationType GetTranslationTyper(string translationTyper);
  void EnsureValidTypeAndFormat(List<SearchPredicateDto> searchPredicateDto);
  List<SearchPredicateDto> MapSearchPredicate(List<SyncfusionWhere> where, List<SyncfusionFilterColumn> filteredColumns);
}
