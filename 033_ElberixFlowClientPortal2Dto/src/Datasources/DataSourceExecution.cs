/*
 * Builds descriptions of a data source run that cannot be changed from outside once built. A run
 * is either a workflow, whose output variable is read, or a database query against a named
 * connector. Two checked factories each accept only their own data source type and fill one of two
 * private constructors. A third factory sets every field through the parameterless constructor and
 * does no type check. Global variables pass through GlobalVariablesValueHelper in every factory
 * except the workflow one, and ToPaginableDataSourceExecution copies the result into a paged form.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public sealed class DataSourceExecution
{
    /// <summary>
    /// Workflow factory: the global variables dictionary is stored as given, without the
    /// blank-value filtering the other factories apply.
    /// </summary>
    public static DataSourceExecution CreateWorkflowExecutionInstance(
        string dataSourceType,
        Guid workflowId,
        string outputVariable,
        bool refreshWorkflowCache,
        bool useIndividualCache,
        bool useGlobalVariables,
        GroupPredicateDto group,
        List<SearchPredicateDto> search,
        List<SortPredicateDto> sort,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables)
    {
        // Null, empty and any type other than DatasourceTypeDto.Workflow all reach the throw, so
        // this factory returns only workflow executions.
        if (string.IsNullOrEmpty(dataSourceType) || dataSourceType != DatasourceTypeDto.Workflow)
        {
            throw new ArgumentNullException(dataSourceType);
        }

        // Uses the workflow constructor, which leaves ConnectorName, Query, IgnoreExecutionCheck
        // and CheckColumnsForFiltering at their defaults.
        return new DataSourceExecution(dataSourceType, outputVariable, workflowId, refreshWorkflowCache, useIndividualCache, useGlobalVariables, group, search, sort, rowFilter, globalVariables);
    }

    /// <summary>
    /// Database query factory, the counterpart of the workflow factory.
    /// </summary>
    public static DataSourceExecution CreateQueryExecutionInstance(
        string dataSourceType,
        string connectorName,
        string query,
        bool ignoreExecutionCheck,
        bool checkColumnsForFiltering,
        GroupPredicateDto group,
        List<SearchPredicateDto> search,
        List<SortPredicateDto> sort,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables)
    {
        // Only DatasourceTypeDto.Database passes this check, so the helper on the return line
        // always filters a non-null dictionary and drops entries with null, empty or whitespace
        // values.
        if (string.IsNullOrEmpty(dataSourceType) || dataSourceType != DatasourceTypeDto.Database)
        {
            throw new ArgumentNullException(dataSourceType);
        }
        // Uses the query constructor, which leaves OutputVariable, WorkflowId (Guid.Empty),
        // RefreshWorkflowCache, UseIndividualCache and UseGlobalVariables at their defaults.
        return new DataSourceExecution(dataSourceType, connectorName, query, ignoreExecutionCheck, checkColumnsForFiltering, group, search, sort, rowFilter, GlobalVariablesValueHelper.GetGlobalVariables(globalVariables, dataSourceType));
    }

    /// <summary>
    /// Unchecked factory: any data source type, null included, is accepted, so validity can only be
    /// tested after conversion through PaginableDataSourceExecution.IsDataSourceValid. When
    /// skipGlobalVariablesValidationLogic is true, the global variables are stored exactly as
    /// passed.
    /// </summary>
    public static DataSourceExecution CreateInstance(
        string dataSourceType,
        string connectorName,
        string queryText,
        Guid workflowId,
        string outputVariable,
        bool ignoreExecutionCheck,
        bool checkColumnsForFiltering,
        bool refreshWorkflowCache,
        bool useIndividualCache,
        bool useGlobalVariables,
        GroupPredicateDto group,
        List<SearchPredicateDto> search,
        List<SortPredicateDto> sort,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables,
        bool skipGlobalVariablesValidationLogic = false
    )
    {
        // The object initializer can use the private setters because it runs inside the class.
        return new DataSourceExecution()
        {
            DataSourceType = dataSourceType,
            OutputVariable = outputVariable,
            WorkflowId = workflowId,
            Query = queryText,
            ConnectorName = connectorName,
            CheckColumnsForFiltering = checkColumnsForFiltering,
            Group = group,
            Sort = sort,
            IgnoreExecutionCheck = ignoreExecutionCheck,
            RefreshWorkflowCache = refreshWorkflowCache,
            UseIndividualCache = useIndividualCache,
            UseGlobalVariables = useGlobalVariables,
            Search = search,
            RowFilter = rowFilter,
            GlobalVariables = GlobalVariablesValueHelper.GetGlobalVariables(globalVariables, dataSourceType, skipGlobalVariablesValidationLogic)
        };
    }

    /// <summary>
    /// Copies every field into a PaginableDataSourceExecution and adds the paging values. That
    /// constructor derives StartIndex from the page number: pageNumber 3 with pageSize 20 gives (3
    /// - 1) * 20 = 40, while a pageNumber of 1 or less keeps the startIndex passed in.
    /// </summary>
    public PaginableDataSourceExecution ToPaginableDataSourceExecution(
        int startIndex,
        int pageSize,
        int pageNumber,
        bool skipTotal)
    {
        // The paged constructor runs GlobalVariablesValueHelper again without the skip flag, so
        // for the Database type blank values are removed at this point even when CreateInstance
        // skipped that step.
        return PaginableDataSourceExecution.CreateInstance(
            DataSourceType,
            ConnectorName,
            Query,
            WorkflowId,
            OutputVariable,
            IgnoreExecutionCheck,
            CheckColumnsForFiltering,
            RefreshWorkflowCache,
            UseIndividualCache,
            UseGlobalVariables,
            Group,
            Search,
            Sort,
            RowFilter,
            GlobalVariables,
            startIndex,
            pageSize,
            pageNumber,
            skipTotal);
    }

    /// <summary>
    /// Workflow constructor; its third parameter is a Guid where the query constructor's is a
    /// string, which keeps the two overloads distinct.
    /// </summary>
    private DataSourceExecution(
        string dataSourceType,
        string outputVariable,
        Guid workflowId,
        bool refreshWorkflowCache,
        bool useIndividualCache,
        bool useGlobalVariables,
        GroupPredicateDto group,
        List<SearchPredicateDto> search,
        List<SortPredicateDto> sort,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables)
    {
        DataSourceType = dataSourceType;
        OutputVariable = outputVariable;
        WorkflowId = workflowId;
        RefreshWorkflowCache = refreshWorkflowCache;
        UseIndividualCache = useIndividualCache;
        UseGlobalVariables = useGlobalVariables;
        Group = group;
        Search = search;
        Sort = sort;
        RowFilter = rowFilter;
        GlobalVariables = globalVariables;
    }

    /// <summary>
    /// Query constructor, used only by CreateQueryExecutionInstance.
    /// </summary>
    private DataSourceExecution(
        string dataSourceType,
        string connectorName,
        string query,
        bool ignoreExecutionCheck,
        bool checkColumnsForFiltering,
        GroupPredicateDto group,
        List<SearchPredicateDto> search,
        List<SortPredicateDto> sort,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables)
    {
        DataSourceType = dataSourceType;
        ConnectorName = connectorName;
        Query = query;
        IgnoreExecutionCheck = ignoreExecutionCheck;
        CheckColumnsForFiltering = checkColumnsForFiltering;
        Group = group;
        Search = search;
        Sort = sort;
        RowFilter = rowFilter;
        GlobalVariables = globalVariables;
    }

    /// <summary>
    /// Leaves every property at its default: null strings and collections, Guid.Empty and false.
    /// </summary>
    public DataSourceExecution()
    {
    }

    /// <summary>
    /// The setters are private, so a built instance cannot be reassigned from outside. Search, Sort
    /// and RowFilter are still the caller's own collection instances.
    /// </summary>
    public string DataSourceType { get; private set; }
    public string ConnectorName { get; private set; }
    public string Query { get; private set; }
    public string OutputVariable { get; private set; }
    public Guid WorkflowId { get; private set; }
    public bool IgnoreExecutionCheck { get; private set; }
    public bool RefreshWorkflowCache { get; private set; }
    public bool UseIndividualCache { get; private set; }
    public bool UseGlobalVariables { get; private set; }
    public bool CheckColumnsForFiltering { get; private set; }
    public GroupPredicateDto Group { get; private set; }
    public List<SearchPredicateDto> Search { get; private set; }
    public List<SortPredicateDto> Sort { get; private set; }
    public Dictionary<string, object> RowFilter { get; private set; }
    public Dictionary<string, string> GlobalVariables { get; private set; }

}
