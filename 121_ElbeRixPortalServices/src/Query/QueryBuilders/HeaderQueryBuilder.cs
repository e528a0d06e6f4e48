/*
 * Builds a query that returns a data source's column layout rather than its data. The source query
 * is parametrized into a fresh parameter list builder for the given database type and then
 * wrapped. The default form adds WHERE 1=2, so no rows come back. When IsWELTADOR is set, a ROWNUM
 * form returns at most one row instead. Paged row and count queries throw NotSupportedException.
 */
using System;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class HeaderQueryBuilder : IQueryBuilder
    {
        private readonly IQueryParametrizationService queryParametrizationService;
        public bool IsWELTADOR { get; set; }

        private const string DbQuery = @"SELECT * FROM ({0}) a WHERE 1=2";
        private const string WELTADORQuery = @"SELECT * FROM ({0}) WHERE ROWNUM <= 1";

        public HeaderQueryBuilder(IQueryParametrizationService queryParametrizationService)
        {
            this.queryParametrizationService = queryParametrizationService ?? throw new ArgumentNullException(nameof(queryParametrizationService));
        }

        public QueryExecutionDto BuildRowQuery(DataSourceExecutionDto dataSourceExecutionData, DatabaseType type)
        {
            // A local builder per call starts numbering at p1 and carries no parameters over
            // between calls.
            var localParameterListBuilder = new ParameterListBuilder(type);
            dataSourceExecutionData.Query = queryParametrizationService.Parametrize(dataSourceExecutionData.Query, dataSourceExecutionData.Session, localParameterListBuilder, dataSourceExecutionData.RowFilter, dataSourceExecutionData.GlobalVariables);
            return new QueryExecutionDto(string.Format(IsWELTADOR ? WELTADORQuery : DbQuery, dataSourceExecutionData.Query), localParameterListBuilder.GetParameters());
        }

        public QueryExecutionDto BuildRowQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            throw new NotSupportedException();
        }

        public QueryExecutionDto BuildCountQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData)
        {
            throw new NotSupportedException();
        }
    }
}
