using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;

/// <summary>
/// <b>PortletId</b>: Flow Portlet Id for the project portlet you want to work with<br/>
/// <b>DataSourceType</b>: Type of source you want to fetch the data from. Possible values: {Workflow, Database}<br/>
/// <b>ConnectorName</b>: <code>DataSourceType</code> - Database - Database connection name on Flow server (Admin, Manage database connections).<br/>
/// This property is ignored when <code>DataSourceType</code> other than 'Database' specified.<br/>
/// <b>Query</b>: <code>DataSourceType</code> - Database - SQL Select query; Workflow - Fully qualified processname<br/>
/// <b>OutputVariable</b>: <code>DataSourceType</code> - Workflow - Output variable name<br/>
/// <b>WorkflowId</b>: <code>DataSourceType</code> - Workflow - GUID of the workflow<br/>
/// <b>TasksDataSource</b><br/>
/// <b>TaskIdColumnName</b>: Unique identifier for the Task<br/>
/// <b>TaskTitleColumnName</b>: Title of the Task<br/>
/// <b>TaskStartColumnName</b>: Start of the Task<br/>
/// <b>TaskEndColumnName</b>: End of the Task<br/>
/// <b>TaskPercentCompleteColumnName</b>: Percent Complete of the Task<br/>
/// <b>TaskParentIdColumnName</b>: Parent Task of the Task<br/>
/// <b>TaskColorColumnName</b>: Color of the Task<br/>
/// <b>AssignmentsDataSource</b><br/>
/// <b>AssignmentsDataSourceType</b>:<br/>
/// <b>AssignmentsConnectorName</b>:<br/>
/// <b>AssignmentsQuery</b>:<br/>
/// <b>AssignmentsWorkflowId</b>:<br/>
/// <b>AssignmentsOutputVariable</b>:<br/>
/// <b>AssignmentsUseGlobalVariables</b>:<br/>
/// <b>AssignmentsDataSource</b><br/>
/// <b>AssignmentIdColumnName</b>:<br/>
/// <b>ResourceIdColumnName</b>:<br/>
/// <b>SupplyConsumptionColumnName</b>:<br/>
/// <b>TaskIdColumnName</b>:<br/>
/// <b>ResourcesDataSource</b><br/>
/// <b>ResourcesDataSourceType</b>:<br/>
/// <b>ResourcesConnectorName</b>:<br/>
/// <b>ResourcesQuery</b>:<br/>
/// <b>ResourcesWorkflowId</b>:<br/>
/// <b>ResourcesOutputVariable</b>:<br/>
/// <b>ResourcesUseGlobalVariables</b>:<br/>
/// <b>ResourcesDataSource</b><br/>
/// <b>ResourceIdColumnName</b>:<br/>
/// <b>ResourceTitleColumnName</b>:<br/>
/// <b>ResourceGroupColumnName</b>:<br/>
/// <b>DependenciesDataSource</b><br/>
/// <b>DependenciesDataSourceType</b>:<br/>
/// <b>DependenciesConnectorName</b>:<br/>
/// <b>DependenciesQuery</b>:<br/>
/// <b>DependenciesWorkflowId</b>:<br/>
/// <b>DependenciesOutputVariable</b>:<br/>
/// <b>DependenciesUseGlobalVariables</b>:<br/>
/// <b>DependenciesDataSource</b><br/>
/// <b>DependencyIdColumnName</b>:<br/>
/// <b>PredecessorIdColumnName</b>: Predecessor Task<br/>
/// <b>SuccessorIdColumnName</b>: Successor Task<br/>
/// <b>TypeColumnName</b>: Type of Dependency<br/>
/// <b>Search</b>: An array of QueryConvention search object.<br/>
/// <b>RowFilter</b>: Filters output based on sent in key value pairs<br/>
/// <b>GlobalVariables</b>:<br/>
/// <b>RefreshWorkflowCache</b>: If True, retrieves data from Workflow, else retrieve data from Portal Cache<br/>
/// <b>UseGlobalVariables</b>: Either the Portal should attempt to parse the query or not<br/>
/// </summary>
public class GanttCommand
{
    /// <summary>
    /// The request for a Gantt widget; tasks, assignments, resources and dependencies each have
    /// their own source settings and column map.
    /// </summary>
    public int PortletId { get; set; }
    public bool RefreshWorkflowCache { get; set; }

    public List<SearchPredicateDto> Search { get; set; }
    /// <summary>
    /// A second set of search predicates kept apart from Search.
    /// </summary>
    public List<SearchPredicateDto> TaskPreSearch { get; set; }
    public Dictionary<string, object> RowFilter { get; set; }
    /// <summary>
    /// Search, TaskPreSearch, RowFilter and GlobalVariables are not created in the constructor, so
    /// each may be null when it is not sent.
    /// </summary>
    public Dictionary<string, string> GlobalVariables { get; set; }

    /// <summary>
    /// The unprefixed fields from here to TasksDataSource describe the task source.
    /// </summary>
    public string DataSourceType { get; set; }
    public string ConnectorName { get; set; }
    public string Query {get;set;}
    /// <summary>
    /// Like every workflow id here, it is a plain Guid and defaults to Guid.Empty.
    /// </summary>
    public Guid WorkflowId { get; set; }
    public string OutputVariable { get; set; }
    public bool UseGlobalVariables { get; set; }
    public GanttTasksDataSource TasksDataSource { get; set; }

    //Assignments
    public string AssignmentsDataSourceType { get; set; }
    public string AssignmentsConnectorName { get; set; }
    public string AssignmentsQuery { get; set; }
    public Guid AssignmentsWorkflowId { get; set; }
    public string AssignmentsOutputVariable { get; set; }
    public bool AssignmentsUseGlobalVariables { get; set; }
    public AssignmentsDataSource AssignmentsDataSource { get; set; }

    //Resources
    public string ResourcesDataSourceType { get; set; }
    public string ResourcesConnectorName { get; set; }
    public string ResourcesQuery { get; set; }
    public Guid ResourcesWorkflowId { get; set; }
    public string ResourcesOutputVariable { get; set; }
    public bool ResourcesUseGlobalVariables { get; set; }
    public ResourcesDataSource ResourcesDataSource { get; set; }

    //Dependencies
    public string DependenciesDataSourceType { get; set; }
    public string DependenciesConnectorName { get; set; }
    public string DependenciesQuery { get; set; }
    public Guid DependenciesWorkflowId { get; set; }
    public string DependenciesOutputVariable { get; set; }
    public bool DependenciesUseGlobalVariables { get; set; }
    public DependenciesDataSource DependenciesDataSource { get; set; }

        
    /// <summary>
    /// Only the four column maps are created; unlike the scheduler commands, the collections are
    /// left null.
    /// </summary>
    public GanttCommand()
    {
        TasksDataSource = new GanttTasksDataSource();

        AssignmentsDataSource = new AssignmentsDataSource();
        ResourcesDataSource = new ResourcesDataSource();
        DependenciesDataSource = new DependenciesDataSource();
    }
}
