/*
 * Wraps a DB2 for i data source query so it can be run whole, as one page, or as a row count. Each
 * build first has the parametrization service rewrite the source text and record its values in the
 * parameter list builder. The paged and count forms then nest that text in a common table
 * expression, with search and sort text around it. The constructor hands the search predicate
 * builder the same parameter list builder, so source values, page bounds and search values share
 * one placeholder sequence. GetParameters empties that list at the end of each build.
 */
using System;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class DB2ISeriesQueryBuilder : IQueryBuilder
    {
        private readonly IQueryParametrizationService queryParametrizationService;
        private readonly Db2SearchPredicateBuilder db2SearchPredicateBuilder;
        private readonly Db2SortPredicateBuilder db2SortPredicateBuilder;
        private readonly ParameterListBuilder parameterListBuilder;

        /// <summary>
        /// Placeholders: {0} is the source query, {1} and {2} are the first and last row number,
        /// {3} is search text placed right after FROM source, and {4} is the OVER clause content
        /// built from grouping and sort. Columns are taken as source.* because DB2 does not accept
        /// a bare * next to another column. The rnum column stays in every returned row.
        /// </summary>
        private const string OuterQuery = @"WITH source AS ({0})
                                                  SELECT * FROM
                                                  (SELECT ROW_NUMBER() OVER ({4}) as rnum, source.*
                                                  FROM source {3}) paged
                                                  where paged.rnum BETWEEN {1} AND {2}";

        /// <summary>
        /// {1} takes the same search text as the paged form, so the count matches the filtered
        /// rows, with no ordering or range.
        /// </summary>
        private const string OuterCountQuery = @"WITH source AS ({0}) SELECT count(1) FROM source {1}";

        public DB2ISeriesQueryBuilder(IQueryParametrizationService queryParametrizationService, Db2SearchPredicateBuilder db2SearchPredicateBuilder, Db2SortPredicateBuilder db2SortPredicateBuilder, ParameterListBuilder parameterListBuilder)
        {
            this.queryParametrizationService = queryParametrizationService ?? throw new ArgumentNullException(nameof(queryParametrizationService));
            this.db2SearchPredicateBuilder = db2SearchPredicateBuilder ?? throw new ArgumentNullException(nameof(db2SearchPredicateBuilder));
            this.db2SortPredicateBuilder = db2SortPredicateBuilder ?? throw new ArgumentNullException(nameof(db2SortPredicateBuilder));
            // The same instance becomes the search predicate builder's list on the next line, and
            // that assignment's null check rejects a null builder.
            this.parameterListBuilder = parameterListBuilder;
            this.db2SearchPredicateBuilder.ParameterListBuilder = parameterListBuilder ?? throw new ArgumentNullException(nameof(parameterListBuilder));
        }

        public QueryExecutionDto BuildRowQuery(DataSourceExecutionDto dataSourceExecutionData, DatabaseType type)
        {
            // Stores the parametrized text back into the DTO's Query. Reading parameters through
            // the search builder returns the dictionary this call filled, because both hold one
            // builder.
            dataSourceExecutionData.Query = queryParametrizationService.Parametrize(dataSourceExecutionData.Query, dataSourceExecutionData.Session, parameterListBuilder, dataSourceExecutionData.RowFilter, dataSourceExecutionData.GlobalVariables);

            return new QueryExecutionDto(dataSourceExecutionData.Query, db2SearchPredicateBuilder.ParameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildRowQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            var query = queryParametrizationService.Parametrize(paginableDataSourceExecutionData.Query, paginableDataSourceExecutionData.Session, parameterListBuilder, paginableDataSourceExecutionData.RowFilter, paginableDataSourceExecutionData.GlobalVariables);
            // Row numbers are one-based and BETWEEN is inclusive: StartIndex 20 with PageSize 10
            // gives 21 and 30. If parametrization added no values, these become :p1 and :p2.
            var startParameter = parameterListBuilder.AddParameter((paginableDataSourceExecutionData.StartIndex + 1).ToString());
            var endParameter = parameterListBuilder.AddParameter((paginableDataSourceExecutionData.StartIndex + paginableDataSourceExecutionData.PageSize).ToString());

            // Format arguments are evaluated left to right, so search placeholders are numbered
            // after the two page bounds.
            query = string.Format(OuterQuery,
                                  query,
                                  startParameter,
                                  endParameter,
                                  db2SearchPredicateBuilder.StringifySearchPredicates(paginableDataSourceExecutionData.Search),
                                  db2SortPredicateBuilder.StringifySortPredicate(paginableDataSourceExecutionData.Group, paginableDataSourceExecutionData.Sort));

            return new QueryExecutionDto(query, db2SearchPredicateBuilder.ParameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildCountQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            var query = queryParametrizationService.Parametrize(paginableDataSourceExecutionData.Query, paginableDataSourceExecutionData.Session, parameterListBuilder, paginableDataSourceExecutionData.RowFilter, paginableDataSourceExecutionData.GlobalVariables);

            query = string.Format(OuterCountQuery,
                                  query,
                                  db2SearchPredicateBuilder.StringifySearchPredicates(paginableDataSourceExecutionData.Search));

            return new QueryExecutionDto(query, db2SearchPredicateBuilder.ParameterListBuilder.GetParameters());
        }
    }
}
