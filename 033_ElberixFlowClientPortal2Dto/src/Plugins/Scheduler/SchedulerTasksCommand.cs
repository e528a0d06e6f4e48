using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;

/// <summary>
/// <b>StartDate</b>: Start date of the Task<br/>
/// <b>EndDate</b>: End date of the Task<br/>
/// <b>PortletId</b>: Flow Portlet Id for the project portlet you want to work with<br/>
/// <b>DataSourceType</b>: Type of source you want to fetch the data from. Possible values: {Workflow, Database}<br/>
/// <b>ConnectorName</b>: <code>DataSourceType - Database</code>: Database connection name on Flow server (Admin, Manage database connections).<br/>
///  This property is ignored when <code>DataSourceType</code> other than 'Database' specified.<br/>
/// <b>Query</b>: <code>DataSourceType</code>: Database - SQL Select query; Workflow - Fully qualified processname<br/>
/// <b>OutputVariable</b>: <code>DataSourceType</code> - Workflow - Output variable name<br/>
/// <b>WorkflowId</b>: <code>DataSourceType</code> - Workflow - GUID of the workflow<br/>
/// <b>TasksDataSource property</b><br/>
/// <b>TaskIdColumnName</b>: Unique identifier for the Task<br/>
/// <b>TaskTitleColumnName</b>: Title of the Task<br/>
/// <b>TaskStartColumnName</b>: Start of the Task<br/>
/// <b>TaskEndColumnName</b>: End of the Task<br/>
/// <b>TaskColorColumnName</b>: Color of the Task<br/>
/// <b>AssignmentsDataSource property</b><br/>
/// <b>AssignmentsDataSourceType</b>: Type of source you want to fetch the data from.
/// Possible values: {Workflow, Database}<br/>
/// <b>AssignmentsConnectorName</b>: Database connection name on Flow server (Admin, Manage database connections)<br/>
/// This property is ignored when <code>AssignmentsDataSourceType</code> other than 'Database' specified.<br/>
/// <b>AssignmentsQuery</b>: SQL Select query<br/>
/// <b>AssignmentsWorkflowId</b>:  <code>AssignmentsDataSourceType</code> - Workflow - GUID of the workflow<br/>
/// <b>AssignmentsOutputVariable</b>: <code>AssignmentsDataSourceType</code> - Workflow - Output variable name<br/>
/// <b>AssignmentsUseGlobalVariables</b>: Either the Portal should attempt to parse the query
/// or not. If TRUE Portal will replace tokens in the query with respective global variable's value
/// that can be fetched from <code>GlobalVariables</code> property. Default value FALSE.<br/>
/// <b>AssignmentsDataSource property</b><br/>
/// <b>AssignmentIdColumnName</b>: Unique identifier for the Assignment<br/>
/// <b>ResourceIdColumnName</b>: GUID of the Resource<br/>
/// <b>SupplyConsumptionColumnName</b>: Supply Consumption of the Assignment<br/>
/// <b>TaskIdColumnName</b>: GUID of the Task<br/>
/// <b>Search</b>: An array of QueryConvention search object.<br/>
/// <b>RowFilter</b>: Filters output based on sent in key value pairs<br/>
/// <b>GlobalVariables</b>:<br/>
/// <b>RefreshWorkflowCache</b>: If True, retrieves data from Workflow, else retrieve data from Portal Cache<br/>
/// <b>UseGlobalVariables</b>: Either the Portal should attempt to parse the query or not<br/>
/// </summary>
public class SchedulerTasksCommand
{
    /// <summary>
    /// The request for scheduler tasks within StartDate to EndDate; assignments can come from a
    /// second, separate source.
    /// </summary>
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int PortletId { get; set; }

    /// <summary>
    /// The fields from here to TasksDataSource describe the task source.
    /// </summary>
    public string DataSourceType { get; set; }
    public string ConnectorName { get; set; }
    public string Query { get; set; }
    public string OutputVariable { get; set; }
    public Guid WorkflowId { get; set; }
    public SchedulerTasksDataSource TasksDataSource { get; set; }

    /// <summary>
    /// The Assignments* fields mirror the task source fields but apply only to the assignment rows.
    /// </summary>
    public string AssignmentsDataSourceType { get; set; }
    public string AssignmentsConnectorName { get; set; }
    public string AssignmentsQuery { get; set; }
    public string AssignmentsOutputVariable { get; set; }
    /// <summary>
    /// Defaults to Guid.Empty when it is not sent.
    /// </summary>
    public Guid AssignmentsWorkflowId { get; set; }
    public bool AssignmentsUseGlobalVariables { get; set; }
    public AssignmentsDataSource AssignmentsDataSource { get; set; }

    /// <summary>
    /// When false, cached data may be returned instead of running the workflow again.
    /// </summary>
    public bool RefreshWorkflowCache { get; set; }
    public List<SearchPredicateDto> Search { get; set; }
    public Dictionary<string, object> RowFilter { get; set; }
    public Dictionary<string, string> GlobalVariables { get; set; }
    public bool UseGlobalVariables { get; set; }

    /// <summary>
    /// Both column maps and all collections are created up front, so missing parts deserialize as
    /// empty rather than null.
    /// </summary>
    public SchedulerTasksCommand()
    {
        TasksDataSource = new SchedulerTasksDataSource();
        AssignmentsDataSource = new AssignmentsDataSource();
        Search = new List<SearchPredicateDto>();
        RowFilter = new Dictionary<string, object>();
        GlobalVariables = new Dictionary<string, string>();
    }
}
