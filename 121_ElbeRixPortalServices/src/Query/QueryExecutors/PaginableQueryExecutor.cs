/*
 * Executes a paginable data source query and packs its columns, rows and, optionally, a total
 * count and grouping into one result. A builder from QueryBuilderFactory, chosen by database type,
 * produces the row query and, unless SkipTotal is set, a count query. Both run against the data
 * provider on parallel tasks with the session login and the optional OpenID access token. Column
 * metadata becomes headers, RowBuilder turns each row's ItemArray into result rows against those
 * headers, and GroupBuilder regroups the rows when a group code is given.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.ModelBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using System.Linq;

namespace ElbeRix.Portal.Services.Query.QueryExecutors;

/// <summary>
/// Represents an entity for executing paginable queries.
/// </summary>
public class PaginableQueryExecutor : IQueryExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto>
{
    private readonly QueryBuilderFactory queryBuilderFactory;

    public PaginableQueryExecutor(QueryBuilderFactory queryBuilderFactory)
    {
        this.queryBuilderFactory = queryBuilderFactory ?? throw new ArgumentNullException(nameof(queryBuilderFactory));
    }

    public PaginableDataSourceExecutionResultDto Execute(IDataProvider dataProvider, DatabaseType type,
        PaginableDataSourceExecutionDto dataSourceExecutionDto)
    {
        var result = new PaginableDataSourceExecutionResultDto();

        if (!ShouldExecute(dataSourceExecutionDto)) return result;

        var total = 0;
        var dataTable = new DataTable();

        var rowQueryBuilder = queryBuilderFactory.Create(type);
        var rowQueryExecutionDto = rowQueryBuilder.BuildRowQuery(dataSourceExecutionDto);

        if (!dataSourceExecutionDto.SkipTotal)
        {
            var countQueryBuilder = queryBuilderFactory.Create(type);
            var countQueryExecutionDto = countQueryBuilder.BuildCountQuery(dataSourceExecutionDto);

            // Each task writes a captured local, and those values are read only after
            // Task.WaitAll, which also rethrows a failure from either query wrapped in an
            // AggregateException.
            var tasks = new Task[]
            {
                Task.Factory.StartNew(() => dataTable = dataProvider.ExecuteQuery(rowQueryExecutionDto, dataSourceExecutionDto.Session.CurrentSharedSession.Login, dataSourceExecutionDto.Session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken)),
                Task.Factory.StartNew(() => total = Convert.ToInt32(dataProvider.ExecuteScalar(countQueryExecutionDto, dataSourceExecutionDto.Session.CurrentSharedSession.Login, dataSourceExecutionDto.Session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken)))
            };

            Task.WaitAll(tasks);
            result.Total = total;
        }
        else
        {
            // With SkipTotal set, only the row query runs and Total is never assigned.
            dataTable = dataProvider.ExecuteQuery(rowQueryExecutionDto, dataSourceExecutionDto.Session.CurrentSharedSession.Login, dataSourceExecutionDto.Session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken);
        }

        foreach (DataColumn column in dataTable.Columns)
        {
            result.Headers.Add(new HeaderDto
            {
                ColumnCode = column.ColumnName,
                ColumnDescription = column.Caption,
                NativeType = column.DataType.Name
            });
        }

        result.Rows = RowBuilder.Build(result.Headers, dataTable.Rows.Cast<DataRow>().Select(row => row.ItemArray).ToList());

        if (!String.IsNullOrEmpty(dataSourceExecutionDto.Group?.Code))
        {
            result.Groups = GroupBuilder.Build(dataSourceExecutionDto.Group.Code, result.Headers, result.Rows);
            // The flat row list is emptied after it has been passed to GroupBuilder, so a grouped
            // result carries its data through Groups.
            result.Rows.Clear();
        }

        return result;
    }

    public bool ShouldExecute(PaginableDataSourceExecutionDto dataSourceExecutionDto)
    {
        // Execution goes ahead when the check is bypassed, when a row filter has entries, or when
        // the query text does not match QueryExecutor.ShouldExecuteRegex.
        if (dataSourceExecutionDto.IgnoreExecutionCheck) return true;
        return ((dataSourceExecutionDto.RowFilter != null && dataSourceExecutionDto.RowFilter.Count != 0) || !QueryExecutor.ShouldExecuteRegex.IsMatch(dataSourceExecutionDto.Query));
    }
}
