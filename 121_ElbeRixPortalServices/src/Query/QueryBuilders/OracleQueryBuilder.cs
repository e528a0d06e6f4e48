/*
 * Builds Oracle queries that run a data source whole, as one page, or as a row count. Before the
 * paged and count forms are assembled, search keys, the group code and sort codes are checked
 * against the parametrized source query. Each one is wrapped in double quotes when the source
 * quotes that field, so the outer query names the same case-sensitive column. All placeholders go
 * into the one parameter list builder, which the search predicate builder also holds: values from
 * source parametrization, the page bounds and the search predicates. GetParameters empties it at
 * the end of each build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class OracleQueryBuilder : IQueryBuilder
    {
        private readonly IQueryParametrizationService queryParametrizationService;
        private readonly OracleSearchPredicateBuilder oracleSearchPredicateBuilder;
        private readonly OracleSortPredicateBuilder oracleSortPredicateBuilder;
        private readonly ParameterListBuilder parameterListBuilder;

        private const string outerCountQuery = @"WITH source AS ({0}) SELECT count(1) FROM source {1}";

        /// <summary>
        /// Paging uses ROWNUM. The inner d subquery applies search {3} and ordering {4}, and the
        /// middle level numbers the ordered rows as "rnum". Only the outer level filters on {1} to
        /// {2}, since ROWNUM compared above 1 at its own level never matches. The quoted "rnum"
        /// alias is part of every returned row.
        /// </summary>
        private const string outerQuery = @"WITH source AS ({0})                                               
                                                SELECT t.* 
                                                  FROM (
                                                            SELECT rownum AS ""rnum"",
                                                            d.* 
                                                            FROM
                                                            (
                                                                SELECT s.* 
                                                                FROM source s {3}
                                                                {4}
                                                            ) d
                                                       ) t
                                                 WHERE ""rnum"" BETWEEN {1} AND {2}";

        public OracleQueryBuilder(IQueryParametrizationService queryParametrizationService,
                                  OracleSearchPredicateBuilder oracleSearchPredicateBuilder,
                                  OracleSortPredicateBuilder oracleSortPredicateBuilder,
                                  ParameterListBuilder parameterListBuilder)
        {
            this.queryParametrizationService = queryParametrizationService ?? throw new ArgumentNullException(nameof(queryParametrizationService));
            this.oracleSearchPredicateBuilder = oracleSearchPredicateBuilder ?? throw new ArgumentNullException(nameof(oracleSearchPredicateBuilder));
            this.oracleSortPredicateBuilder = oracleSortPredicateBuilder ?? throw new ArgumentNullException(nameof(oracleSortPredicateBuilder));
            this.parameterListBuilder = parameterListBuilder;
            this.oracleSearchPredicateBuilder.ParameterListBuilder = parameterListBuilder ?? throw new ArgumentNullException(nameof(parameterListBuilder));
        }

        public QueryExecutionDto BuildRowQuery(DataSourceExecutionDto dataSourceExecutionData, DatabaseType type)
        {
            // The parametrized text is written back to the DTO and returned with the values
            // collected for it.
            dataSourceExecutionData.Query = queryParametrizationService.Parametrize(dataSourceExecutionData.Query, dataSourceExecutionData.Session, this.parameterListBuilder, dataSourceExecutionData.RowFilter, dataSourceExecutionData.GlobalVariables);

            return new QueryExecutionDto(dataSourceExecutionData.Query, this.parameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildRowQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            var query = queryParametrizationService.Parametrize(paginableDataSourceExecutionData.Query, paginableDataSourceExecutionData.Session, this.parameterListBuilder, paginableDataSourceExecutionData.RowFilter, paginableDataSourceExecutionData.GlobalVariables);
            // Key, group and sort preparation works on the parametrized text, so quoted aliases
            // are detected as they will appear inside the source CTE.
            var searchParams = PrepareSearchParameters(query, paginableDataSourceExecutionData.Search);
            var groupParams = PrepareGroupParameters(query, paginableDataSourceExecutionData.Group);
            // ToList forces the lazy iterator here. Sort must not be null, or enumerating it
            // throws.
            var sortParams = PrepareSortParameters(query, paginableDataSourceExecutionData.Sort).ToList();
            // Bounds are one-based and inclusive: StartIndex 0 with PageSize 25 gives 1 and 25.
            // They are added before the search text is built, so search placeholders are numbered
            // after them.
            var startParameter = parameterListBuilder.AddParameter((paginableDataSourceExecutionData.StartIndex + 1).ToString());
            var endParameter = parameterListBuilder.AddParameter((paginableDataSourceExecutionData.StartIndex + paginableDataSourceExecutionData.PageSize).ToString());

            query = string.Format(outerQuery,
                                  query,
                                  startParameter,
                                  endParameter,
                                  oracleSearchPredicateBuilder.StringifySearchPredicates(searchParams),
                                  oracleSortPredicateBuilder.StringifySortPredicate(groupParams, sortParams));

            return new QueryExecutionDto(query, this.parameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildCountQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            var query = queryParametrizationService.Parametrize(paginableDataSourceExecutionData.Query, paginableDataSourceExecutionData.Session, this.parameterListBuilder, paginableDataSourceExecutionData.RowFilter, paginableDataSourceExecutionData.GlobalVariables);
            var searchParams = PrepareSearchParameters(query, paginableDataSourceExecutionData.Search);

            query = string.Format(outerCountQuery,
                                  query,
                                  oracleSearchPredicateBuilder.StringifySearchPredicates(searchParams));

            return new QueryExecutionDto(query, this.parameterListBuilder.GetParameters());
        }

        /// <summary>
        /// Returns a list in which each key is quoted where the source quotes that field. A null
        /// input yields an empty list, so the search builder always receives a list.
        /// </summary>
        private static List<SearchPredicateDto> PrepareSearchParameters(string query, IList<SearchPredicateDto> searchParams)
        {
            if (searchParams != null)
            {
                return searchParams.Select(sp =>
                {
                    if (ShouldEscapeFieldInOuterQuery(query, sp.Key))
                    {
                        sp.Key = "\"" + sp.Key + "\"";
                    }
                    return sp;
                }).ToList();
            }
            return new List<SearchPredicateDto>();
        }

        /// <summary>
        /// A null group or a null Code is returned unchanged; otherwise the code is quoted under
        /// the same rule as search keys.
        /// </summary>
        private static GroupPredicateDto PrepareGroupParameters(string query, GroupPredicateDto groupParams)
        {
            if (groupParams == null)
            {
                return null;
            }

            if (groupParams.Code == null)
            {
                return groupParams;
            }

            if (ShouldEscapeFieldInOuterQuery(query, groupParams.Code))
            {
                groupParams.Code = "\"" + groupParams.Code + "\"";
            }
            return groupParams;
        }

        /// <summary>
        /// Deferred iterator: nothing is checked or quoted until the sequence is enumerated.
        /// </summary>
        private static IEnumerable<SortPredicateDto> PrepareSortParameters(string query, List<SortPredicateDto> sort)
        {
            foreach (var sortPredicateDto in sort)
            {
                if (ShouldEscapeFieldInOuterQuery(query, sortPredicateDto.Code))
                {
                    sortPredicateDto.Code = "\"" + sortPredicateDto.Code + "\"";
                }

                yield return sortPredicateDto;
            }
        }

        /// <summary>
        /// Metoda provjerava da li field se nalazi unutar double quotes (escapiran) u i/ili None source (main) query.
        /// Ne gleda duboko da li se ovaj field nalazi unutar None subqueries. Stoga je neophodno da custom datasource autor field-ove unutar None-source-jevih_subqueries 
        /// escapira direktno (i pritom je obavezan da izabere field-ove unutar njih escapirano).
        /// Jedina situacija kad se uz ovu metodu mogu pojaviti anomalije je ukoliko field postoji unutar i source i None-source subqueries (obicno VIEW), a da autor of custom DS ne escapira field u source-u + 
        /// escapira u None-source a obavezno mora da selectuje source-ove field-ove escapirane.
        /// </summary>
        private static bool ShouldEscapeFieldInOuterQuery(string query, string field)
        {
            // A null or empty field is never quoted, which also keeps AllIndexesOf from throwing.
            // Example: for the query SELECT "Name" FROM t and the field Name, the match is at
            // index 8. There are quotes at 7 and 12, and 12 is below the last index 19, so the
            // result is true.
            if (string.IsNullOrEmpty(field))
            {
                return false;
            }

            var doubleQuote = '\"';

            // Matching ignores case, so a field NAME also matches "Name" in the source.
            var fieldOccurrences = AllIndexesOf(query, field);

            foreach (var fieldIndex in fieldOccurrences)
            {
                // True only when at least two characters follow the match. An occurrence ending at
                // the last character, or one before it, stops the whole scan with false rather
                // than moving on to the next occurrence.
                var restOfTheQuery = query.Length - 1 > fieldIndex + field.Length;
                if (restOfTheQuery == false)
                {
                    return false;
                }
                // A match at the very start has no preceding character to test, so it is skipped.
                if (fieldIndex == 0)
                {
                    continue;
                }
                var beforeChar = query[fieldIndex - 1];
                var afterChar = query[fieldIndex + field.Length];

                // Only a match with a quote directly on both sides counts, and the first such
                // occurrence decides.
                if (beforeChar == doubleQuote && afterChar == doubleQuote)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the start positions of value in input, ignoring case.
        /// </summary>
        private static IList<int> AllIndexesOf(string input, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("The string to find can not be empty", nameof(value));
            }

            IList<int> indexes = new List<int>();
            // The next search starts past the whole previous match, so overlapping hits are not
            // reported: aa in aaaa yields 0 and 2 only.
            for (var index = 0; ; index += value.Length)
            {
                index = input.IndexOf(value, index, StringComparison.OrdinalIgnoreCase);
                if (index == -1)
                {
                    return indexes;
                }
                indexes.Add(index);
            }
        }
    }
}
