/*
 * Runs a database row query for a table export and turns the result into headers and rows. Execute
 * returns an empty result unless ShouldExecute allows the run. Otherwise a query builder chosen by
 * database type builds the query, and the data provider runs it with the shared session's login
 * and an optional access token. The first result column is then dropped, the remaining columns
 * become headers, and RowBuilder shapes the row values.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.ModelBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ElbeRix.Portal.PortletPlugin.Table.DataSourceExecutors
{
    public class TableExportQueryExecutor : IQueryExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto>
    {
        private readonly QueryBuilderFactory queryBuilderFactory;

        public TableExportQueryExecutor(QueryBuilderFactory queryBuilderFactory)
        {
            this.queryBuilderFactory = queryBuilderFactory ?? throw new ArgumentNullException(nameof(queryBuilderFactory));
        }

        public PaginableDataSourceExecutionResultDto Execute(IDataProvider dataProvider, DatabaseType type, PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            var result = new PaginableDataSourceExecutionResultDto();

            if (!ShouldExecute(paginableDataSourceExecutionDto))
            {
                return result;
            }

            var queryData = queryBuilderFactory
                .Create(type)
                .BuildRowQuery(paginableDataSourceExecutionDto);

            // The token is read through null-conditional access, so a missing flow session or
            // authentication info passes a null token, while the login is read directly.
            var queryResult = dataProvider.ExecuteQuery(queryData, paginableDataSourceExecutionDto.Session.CurrentSharedSession.Login, paginableDataSourceExecutionDto.Session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken);

            // The column is removed before headers and ItemArray are read, so each row's values
            // line up position by position with the header list.
            queryResult.Columns.RemoveAt(0);

            foreach (DataColumn column in queryResult.Columns)
            {
                result.Headers.Add(new HeaderDto()
                {
                    ColumnCode = column.ColumnName,
                    ColumnDescription = column.Caption
                });
            }

            result.Rows = RowBuilder.Build(result.Headers, queryResult.Rows.Cast<DataRow>().Select(row => row.ItemArray).ToList());

            return result;
        }

        /// <summary>
        /// Example: with no row filter, "SELECT * FROM T WHERE Id = {Id}" contains a braced
        /// placeholder and returns false, while "SELECT * FROM T" returns true; a non-empty
        /// RowFilter returns true whatever the query holds.
        /// </summary>
        public bool ShouldExecute(PaginableDataSourceExecutionDto dataSourceExecutionDto)
        {
            if (dataSourceExecutionDto.IgnoreExecutionCheck)
            {
                return true;
            }

            return (dataSourceExecutionDto.RowFilter != null && dataSourceExecutionDto.RowFilter.Count > 0) ||
                !Regex.IsMatch(dataSourceExecutionDto.Query, @"\{([^}]*)\}");
        }
    }
}
