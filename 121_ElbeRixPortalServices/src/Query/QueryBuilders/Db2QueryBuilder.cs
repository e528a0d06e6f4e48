/*
 * Builds DB2 SQL text for plain, paged and count query runs. Each build method first replaces the
 * request's Query with the output of the parametrization service for the session and row filter.
 * For paging and counting it then wraps that text in a WITH source AS (...) common table
 * expression. The paged form numbers rows with ROW_NUMBER over the ordering from the sort
 * predicate builder, filters source with the search predicates and keeps a 1-based row range. The
 * count form applies the same search text and counts the rows.
 */
using System;
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class Db2QueryBuilder : IQueryBuilder
    {
        /// <summary>
        /// Placeholders: {0} is the inner query, {1} and {2} are the inclusive first and last row
        /// numbers, {3} is the search text placed after FROM source, and {4} is the contents of the
        /// OVER clause.
        /// </summary>
        private const string OuterQuery = "WITH source AS ({0})\r\n" +
                                  "                                                  SELECT * FROM\r\n" +
                                  "                                                  (SELECT ROW_NUMBER() OVER ({4}) as RNUM, source.*\r\n" +
                                  "                                                  FROM source {3}) paged\r\n" +
                                  "                                                  where paged.rnum BETWEEN {1} AND {2}";
        private const string OuterCountQuery = "WITH source AS ({0}) SELECT count(1) FROM source {1}";
        private readonly IQueryParametrizationService _queryParametrizationService;
        private readonly Db2SearchPredicateBuilder _serverSearchPredicateBuilder;
        private readonly Db2SortPredicateBuilder _sqlServerSortPredicateBuilder;

        public Db2QueryBuilder(
            IQueryParametrizationService queryParametrizationService,
            Db2SearchPredicateBuilder serverSearchPredicateBuilder,
            Db2SortPredicateBuilder sqlServerSortPredicateBuilder)
        {
            if (queryParametrizationService == null)
                throw new ArgumentNullException(nameof(queryParametrizationService));
            if (serverSearchPredicateBuilder == null)
                throw new ArgumentNullException(nameof(serverSearchPredicateBuilder));
            if (sqlServerSortPredicateBuilder == null)
                throw new ArgumentNullException(nameof(sqlServerSortPredicateBuilder));
            _queryParametrizationService = queryParametrizationService;
            _serverSearchPredicateBuilder = serverSearchPredicateBuilder;
            _sqlServerSortPredicateBuilder = sqlServerSortPredicateBuilder;
        }

        public string BuildRowQuery(QueryExecutionDto queryExecutionData)
        {
            // The parameterized text is written back into the request, so the caller also sees it
            // in Query afterwards.
            queryExecutionData.Query = _queryParametrizationService.Parameterize(
                queryExecutionData.Query,
                queryExecutionData.Session,
                queryExecutionData.RowFilter
            );

            return queryExecutionData.Query;
        }

        public string BuildRowQuery(PaginableQueryExecutionDto paginableQueryExecutionData)
        {
            paginableQueryExecutionData.Query = _queryParametrizationService.Parameterize(
                paginableQueryExecutionData.Query,
                paginableQueryExecutionData.Session,
                paginableQueryExecutionData.RowFilter
            );

            // StartIndex counts from 0: StartIndex 20 with PageSize 10 gives BETWEEN 21 AND 30.
            var query = String.Format(OuterQuery,
                paginableQueryExecutionData.Query,
                paginableQueryExecutionData.StartIndex + 1,
                paginableQueryExecutionData.StartIndex + paginableQueryExecutionData.PageSize,
                _serverSearchPredicateBuilder.StringifySearchPredicates(paginableQueryExecutionData.Search),
                _sqlServerSortPredicateBuilder.StringifySortPredicate(paginableQueryExecutionData.Group,
                paginableQueryExecutionData.Sort)
            );
            return query;
        }

        public string BuildCountQuery(
            PaginableQueryExecutionDto paginableQueryExecutionData)
        {
            paginableQueryExecutionData.Query = _queryParametrizationService.Parameterize(
                paginableQueryExecutionData.Query,
                paginableQueryExecutionData.Session,
                paginableQueryExecutionData.RowFilter
            );

            // Only the search predicates apply, with no sort or row range, so the result is the
            // number of filtered rows across all pages.
            var query = String.Format(OuterCountQuery,
                paginableQueryExecutionData.Query,
                _serverSearchPredicateBuilder.StringifySearchPredicates(paginableQueryExecutionData.Search)
            );
            return query;
        }
    }
}
