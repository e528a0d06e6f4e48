/*
 * Produces SQL Server queries that run a data source as written, as one page, or as a count of its
 * filtered rows. The parametrization service first rewrites the source text and records its values
 * in the parameter list builder. The paged and count forms then wrap the result in a common table
 * expression and add search text; paging also adds a ROW_NUMBER window and an inclusive row range.
 * The constructor gives the search predicate builder the same parameter list builder, so all
 * placeholders share one @p sequence. Each build ends with GetParameters, which hands over the
 * values and clears the list.
 */
using System;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;


namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class SqlServerQueryBuilder : IQueryBuilder
    {
        private readonly IQueryParametrizationService queryParametrizationService;
        private readonly SqlServerSearchPredicateBuilder serverSearchPredicateBuilder;
        private readonly SqlServerSortPredicateBuilder sqlServerSortPredicateBuilder;
        private readonly ParameterListBuilder parameterListBuilder;

        /// <summary>
        /// {0} is the source query, {1} and {2} are the first and last row number, {3} is search
        /// text directly after FROM source, and {4} is the OVER clause content built from group and
        /// sort. SELECT * from paged returns rnum as an extra first column.
        /// </summary>
        private const string OuterQuery = @"WITH source AS ({0})
                                                  SELECT * FROM
                                                  (SELECT ROW_NUMBER() OVER ({4}) as rnum,*
                                                  FROM source {3}) paged
                                                  where paged.rnum BETWEEN {1} AND {2}";

        /// <summary>
        /// Counts the source rows left after the same search text, with no window or range.
        /// </summary>
        private const string OuterCountQuery = @"WITH source AS ({0}) SELECT count(1) FROM source {1}";
            

        public SqlServerQueryBuilder(IQueryParametrizationService queryParametrizationService,
                                     SqlServerSearchPredicateBuilder serverSearchPredicateBuilder,
                                     SqlServerSortPredicateBuilder sqlServerSortPredicateBuilder,
                                     ParameterListBuilder parameterListBuilder)
        {
            this.queryParametrizationService = queryParametrizationService ?? throw new ArgumentNullException(nameof(queryParametrizationService));
            this.serverSearchPredicateBuilder = serverSearchPredicateBuilder ?? throw new ArgumentNullException(nameof(serverSearchPredicateBuilder));
            this.sqlServerSortPredicateBuilder = sqlServerSortPredicateBuilder ?? throw new ArgumentNullException(nameof(sqlServerSortPredicateBuilder));
            this.parameterListBuilder = parameterListBuilder;
            // Sharing the builder with the search predicate builder keeps its placeholders in the
            // same numbering and the same returned dictionary.
            this.serverSearchPredicateBuilder.ParameterListBuilder = parameterListBuilder ?? throw new ArgumentNullException(nameof(parameterListBuilder));
        }

        public QueryExecutionDto BuildRowQuery(DataSourceExecutionDto dataSourceExecutionData, DatabaseType type)
        {
            // Stores the parametrized text back into the DTO's Query before returning it with its
            // parameters.
            dataSourceExecutionData.Query = queryParametrizationService.Parametrize(dataSourceExecutionData.Query, dataSourceExecutionData.Session, this.parameterListBuilder, dataSourceExecutionData.RowFilter, dataSourceExecutionData.GlobalVariables);

            return new QueryExecutionDto(dataSourceExecutionData.Query, this.parameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildRowQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            var query = queryParametrizationService.Parametrize(paginableDataSourceExecutionData.Query, paginableDataSourceExecutionData.Session, this.parameterListBuilder, paginableDataSourceExecutionData.RowFilter, paginableDataSourceExecutionData.GlobalVariables);
            // StartIndex is zero-based and BETWEEN is inclusive: StartIndex 40 with PageSize 20
            // gives rows 41 to 60. If parametrization added two values, these become @p3 and @p4.
            var startParameter = parameterListBuilder.AddParameter((paginableDataSourceExecutionData.StartIndex + 1).ToString());
            var endParameter = parameterListBuilder.AddParameter((paginableDataSourceExecutionData.StartIndex + paginableDataSourceExecutionData.PageSize).ToString());

            // Format arguments are evaluated left to right, so the search builder's placeholders
            // come after the page bounds.
            query = string.Format(OuterQuery,
                query,
                startParameter,
                endParameter,
                serverSearchPredicateBuilder.StringifySearchPredicates(paginableDataSourceExecutionData.Search),
                sqlServerSortPredicateBuilder.StringifySortPredicate(paginableDataSourceExecutionData.Group, paginableDataSourceExecutionData.Sort));

            return new QueryExecutionDto(query, this.parameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildCountQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            // The count build parametrizes again on its own; it cannot reuse a row build's values
            // because each build clears the list.
            var query = queryParametrizationService.Parametrize(paginableDataSourceExecutionData.Query, paginableDataSourceExecutionData.Session, this.parameterListBuilder, paginableDataSourceExecutionData.RowFilter, paginableDataSourceExecutionData.GlobalVariables);

            query = string.Format(OuterCountQuery,
                                  query,
                                  serverSearchPredicateBuilder.StringifySearchPredicates(paginableDataSourceExecutionData.Search));

            return new QueryExecutionDto(query, this.parameterListBuilder.GetParameters());
        }
    }
}
