/*
 * Runs a data source query unpaged and turns the resulting table into header and row DTOs. It
 * first decides whether the query may run at all. It then asks the factory for a builder for the
 * database type and executes the built text with the current shared session's login and any access
 * token. Each column is mapped to a header, and rows are built from the raw item arrays.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.Services.Query.ModelBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders;

namespace ElbeRix.Portal.Services.Query.QueryExecutors
{
    public class QueryExecutor : IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>
    {
        private readonly QueryBuilderFactory queryBuilderFactory;

        public QueryExecutor(QueryBuilderFactory queryBuilderFactory)
        {
            this.queryBuilderFactory = queryBuilderFactory ?? throw new ArgumentNullException(nameof(queryBuilderFactory));
        }

        public DataSourceExecutionResultDto Execute(IDataProvider dataProvider, DatabaseType type, DataSourceExecutionDto dataSourceExecutionDto)
        {
            var result = new PaginableDataSourceExecutionResultDto();

            // When the check fails, the caller gets a new, unfilled result rather than an error.
            if (ShouldExecute(dataSourceExecutionDto) == false)
            {
                return result;
            }

            var queryBuilder = queryBuilderFactory.Create(type);
            var executionQuery = queryBuilder.BuildRowQuery(dataSourceExecutionDto, type);

            var rowsResults = dataProvider.ExecuteQuery(executionQuery, dataSourceExecutionDto.Session.CurrentSharedSession.Login, dataSourceExecutionDto.Session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken);

            foreach (System.Data.DataColumn attr in rowsResults.Columns)
            {
                // Each header keeps the column name, the caption and the CLR type name, for
                // example Int32.
                var dbColumn = new HeaderDto()
                {
                    ColumnCode = attr.ColumnName,
                    ColumnDescription = attr.Caption,
                    NativeType = attr.DataType.Name
                };

                result.Headers.Add(dbColumn);
            }

            result.Rows = RowBuilder.Build(result.Headers, rowsResults.Rows.Cast<System.Data.DataRow>().Select(row => row.ItemArray).ToList());

            return result;
        }

        public bool ShouldExecute(DataSourceExecutionDto dataSourceExecutionDto)
        {
            if (dataSourceExecutionDto.IgnoreExecutionCheck)
            {
                return true;
            }

            // The query runs when row filters exist or the text has no brace token. A query such
            // as WHERE id = {Id} with no row filter is skipped, while SELECT * FROM t runs.
            return dataSourceExecutionDto.RowFilter?.Count > 0 || !ShouldExecuteRegex.IsMatch(dataSourceExecutionDto.Query);
        }

        /// <summary>
        /// Matches any brace pair whose content holds no closing brace, including an empty {}.
        /// </summary>
        public static readonly Regex ShouldExecuteRegex = new Regex(@"\{([^}]*)\}", RegexOptions.Compiled);
    }
}
