/*
 * Runs a data source's row query only to read the shape of its result, and turns the result
 * columns into header entries, optionally narrowed by a search term. The injected
 * HeaderQueryBuilder builds the query text from the execution DTO and database type. The data
 * provider executes it with the session login and the optional OpenID access token. The columns of
 * the returned table then become HeaderDto items.
 */
namespace ElbeRix.Portal.Services.Query.QueryExecutors;

using System;

using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Misc.Extensions;
using ElbeRix.Portal.Services.Query.QueryBuilders;

/// <summary>
/// Represents an entity for executing the query label and building the headers.
/// </summary>
public class HeaderQueryExecutor : IHeaderQueryExecutor
{
    private readonly HeaderQueryBuilder headerQueryBuilder;

    public HeaderQueryExecutor(HeaderQueryBuilder headerQueryBuilder)
    {
        this.headerQueryBuilder = headerQueryBuilder ?? throw new ArgumentNullException(nameof(headerQueryBuilder));
    }

    public DataSourceExecutionResultDto Execute(IDataProvider dataProvider, DatabaseType type,
        DataSourceExecutionDto dataSourceExecutionDto)
    {
        var result = new PaginableDataSourceExecutionResultDto();
        if(!ShouldExecute(dataSourceExecutionDto)) return result;

        // WELTADOR databases switch the shared builder into WELTADOR mode; the flag is never turned back off
        // here, so later calls on the same builder keep it.
        if (type == DatabaseType.WELTADOR || type == DatabaseType.WELTADORCloud)
        {
            headerQueryBuilder.IsWELTADOR = true;
        }

        var rowQuery = headerQueryBuilder.BuildRowQuery(dataSourceExecutionDto, type);
        var dataTable = dataProvider.ExecuteQuery(rowQuery, dataSourceExecutionDto.Session.CurrentSharedSession.Login, dataSourceExecutionDto.Session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken);

        foreach (System.Data.DataColumn column in dataTable.Columns)
        {
            // All columns are kept when there is no search predicate or when
            // CheckColumnsForFiltering is set; otherwise only the first predicate's Value is used,
            // as a case-insensitive substring of the column name, so "cust" keeps CustomerId and
            // drops OrderDate.
            if (dataSourceExecutionDto.Search.IsNullOrEmpty() || dataSourceExecutionDto.CheckColumnsForFiltering)
            {
                result.Headers.Add(new HeaderDto
                {
                    ColumnCode = column.ColumnName,
                    ColumnDescription = column.Caption,
                    NativeType = column.DataType.Name
                });
                continue;
            }

            if (!column.ColumnName.ToLower().Contains(dataSourceExecutionDto.Search[0].Value.ToLower())) continue;

            result.Headers.Add(new HeaderDto
            {
                ColumnCode = column.ColumnName,
                ColumnDescription = column.Caption,
                NativeType = column.DataType.Name
            });
        }

        // Only headers are filled here; rows, groups and total are not set by this method.
        return result;
    }

    public bool ShouldExecute(DataSourceExecutionDto dataSourceExecutionDto)
    {
        return true;
    }
}
