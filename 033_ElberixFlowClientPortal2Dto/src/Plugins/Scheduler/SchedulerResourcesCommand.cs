using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;

/// <summary>
/// <b>PortletId</b>: Flow Portlet Id for the project portlet you want to work with<br/>
/// <b>DataSourceType</b>: Type of source you want to fetch the data from. Possible values: {Workflow, Database}<br/>
/// <b>ConnectorName</b>: <code>DataSourceType</code> - Database - Database connection name on Flow server (Admin, Manage database connections).<br/>
///  This property is ignored when <code>DataSourceType</code> other than 'Database' specified.<br/>
/// <b>Query</b>: <code>DataSourceType</code> -  Database - SQL Select query; Workflow - Fully qualified processname<br/>
/// <b>OutputVariable</b>: <code>DataSourceType</code> - Workflow - Output variable name<br/>
/// <b>WorkflowId</b>: <code>DataSourceType</code> - Workflow - GUID of the workflow<br/>
/// <b>ResourcesDataSource</b><br/>
/// <b>Search</b>: An array of QueryConvention search object<br/>
/// <b>RowFilter</b>: Filters output based on sent in key value pairs<br/>
/// <b>GlobalVariables</b>:<br/>
/// <b>RefreshWorkflowCache</b>: If True, retrieves data from Workflow, else retrieve data from Portal Cache<br/>
/// <b>UseGlobalVariables</b>: Either the Portal should attempt to parse the query or not<br/>
/// </summary>
public class SchedulerResourcesCommand
{
    /// <summary>
    /// The request for loading scheduler resources; Workflow sources use WorkflowId and
    /// OutputVariable, Database sources use ConnectorName.
    /// </summary>
    public int PortletId { get; set; }
    /// <summary>
    /// Expects a value from DatasourceTypeDto.
    /// </summary>
    public string DataSourceType { get; set; }
    public string ConnectorName { get; set; }
    public string Query { get; set; }
    public string OutputVariable { get; set; }
    /// <summary>
    /// A plain Guid, so when it is not sent it is Guid.Empty rather than null.
    /// </summary>
    public Guid WorkflowId { get; set; }
    /// <summary>
    /// Maps source column names onto resource fields.
    /// </summary>
    public ResourcesDataSource ResourcesDataSource { get; set; }
    public bool RefreshWorkflowCache { get; set; }
    public List<SearchPredicateDto> Search { get; set; }
    public Dictionary<string, object> RowFilter { get; set; }
    public Dictionary<string, string> GlobalVariables { get; set; }
    public bool UseGlobalVariables { get; set; }

    /// <summary>
    /// Every collection is created up front, so a request that leaves them out still reaches the
    /// handler as empty collections rather than nulls.
    /// </summary>
    public SchedulerResourcesCommand()
    {
        ResourcesDataSource = new ResourcesDataSource();
        Search = new List<SearchPredicateDto>();
        RowFilter = new Dictionary<string, object>();
        GlobalVariables = new Dictionary<string, string>();
    }
}
