/*
 * Contract that builds query DTOs: a row query for plain execution given a database type, and row
 * and count queries for paginable execution.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public interface IQueryBuilder
    {
        QueryExecutionDto BuildRowQuery(DataSourceExecutionDto dataSourceExecutionData, DatabaseType type);

        QueryExecutionDto BuildRowQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData);

        QueryExecutionDto BuildCountQuery(PaginableDataSourceExecutionDto paginableDataSourceExecutionData);
    }
}
