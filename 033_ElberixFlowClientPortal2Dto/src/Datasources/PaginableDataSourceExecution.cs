using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

/// <summary>
/// Immutable paged query. CreateInstance does no validation, so check IsDataSourceValid before
/// running it.
/// </summary>
public sealed class PaginableDataSourceExecution
{
    /// <summary>
    /// Arguments reach the constructor in a different order: outputVariable comes before
    /// workflowId, and checkColumnsForFiltering comes after the cache flags. They are matched by
    /// position, so check both lists when changing either.
    /// </summary>
    public static PaginableDataSourceExecution CreateInstance(
        string dataSourceType,
        string connectorName,
        string query,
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
        int startIndex,
        int pageSize,
        int pageNumber,
        bool skipTotal
    )
    {
        return new PaginableDataSourceExecution(dataSourceType,
            connectorName,
            query,
            outputVariable,
            workflowId,
            ignoreExecutionCheck,
            refreshWorkflowCache,
            useIndividualCache,
            useGlobalVariables,
            checkColumnsForFiltering,
            group,
            search,
            sort,
            rowFilter,
            globalVariables,
            startIndex,
            pageSize,
            pageNumber,
            skipTotal);
    }

    private PaginableDataSourceExecution(
        string dataSourceType,
        string connectorName,
        string query,
        string outputVariable,
        Guid workflowId,
        bool ignoreExecutionCheck,
        bool refreshWorkflowCache,
        bool useIndividualCache,
        bool useGlobalVariables,
        bool checkColumnsForFiltering,
        GroupPredicateDto group,
        List<SearchPredicateDto> search,
        List<SortPredicateDto> sort,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables,
        int startIndex,
        int pageSize,
        int pageNumber,
        bool skipTotal)
    {
        ConnectorName = connectorName;
        Query = query;
        DataSourceType = dataSourceType;
        OutputVariable = outputVariable;
        WorkflowId = workflowId;
        IgnoreExecutionCheck = ignoreExecutionCheck;
        RefreshWorkflowCache = refreshWorkflowCache;
        UseIndividualCache = useIndividualCache;
        UseGlobalVariables = useGlobalVariables;
        CheckColumnsForFiltering = checkColumnsForFiltering;
        Group = group;
        Search = search;
        Sort = sort;
        RowFilter = rowFilter;
        // A page number above 1 overrides startIndex: page 3 with page size 25 starts at 50. Page
        // 1, 0 or a negative number keeps startIndex as given. The product is not range-checked.
        StartIndex = pageNumber > 1 ? (pageNumber - 1) * pageSize : startIndex;
        PageSize = pageSize;
        PageNumber = pageNumber;
        SkipTotal = skipTotal;
        // Filtered without the skip flag, so a database source drops global variables with null or
        // whitespace values.
        GlobalVariables = GlobalVariablesValueHelper.GetGlobalVariables(globalVariables, dataSourceType);
    }

    /// <summary>
    /// Type of datasource to execute
    /// </summary>
    public string DataSourceType { get; }
    /// <summary>
    /// Connector Name to execute query against
    /// </summary>
    public string ConnectorName { get; }
    /// <summary>
    /// Query to execute
    /// </summary>
    public string Query { get; }

    /// <summary>
    /// Name of output variable
    /// </summary>
    public string OutputVariable { get; }

    /// <summary>
    /// Workflow to execute
    /// </summary>
    public Guid WorkflowId { get; }

    /// <summary>
    /// Ignore any checks on workflow execution
    /// </summary>
    public bool IgnoreExecutionCheck { get; }


    /// <summary>
    /// Refreshes the workflow cache
    /// </summary>
    public bool RefreshWorkflowCache { get; }

    /// <summary>
    /// Uses a specific individualized workflow cache specific to this execution
    /// </summary>
    public bool UseIndividualCache { get; }

    /// <summary>
    /// Use Global Variables inserted in query
    /// </summary>
    public bool UseGlobalVariables { get; }

    /// <summary>
    /// Check available columns for filtering
    /// </summary>
    public bool CheckColumnsForFiltering { get; }

    /// <summary>
    /// Group by specific column
    /// </summary>
    public GroupPredicateDto Group { get; }

    /// <summary>
    /// Search filter statement
    /// </summary>
    public List<SearchPredicateDto> Search { get; }

    /// <summary>
    /// Sorting of columns
    /// </summary>
    public List<SortPredicateDto> Sort { get; }

    /// <summary>
    /// Search criteria from search field (Search string,Column code)
    /// </summary>
    public Dictionary<string, object> RowFilter { get; }

    /// <summary>
    /// A dictionary of global variables from portletconfiguration
    /// </summary>
    public Dictionary<string, string> GlobalVariables { get; }

    /// <summary>
    /// StartIndex of returned result
    /// </summary>
    public int StartIndex { get; }

    /// <summary>
    /// PageSize
    /// </summary>
    public int PageSize { get; }

    /// <summary>
    /// Page, starts counting at 1
    /// </summary>
    public int PageNumber { get; }

    /// <summary>
    /// Skip the total count of items in response
    /// </summary>
    public bool SkipTotal { get; }

    /// <summary>
    /// Check if datasource exists
    /// </summary>
    public bool IsDataSourceValid
    {
        get
        {
            // True only for a workflow with a non-empty id and output variable, or a database with
            // connector name and query both non-blank. Any other type gives false.
            return (DataSourceType == DatasourceTypeDto.Workflow && WorkflowId != Guid.Empty && !string.IsNullOrWhiteSpace(OutputVariable))
            || (DataSourceType == DatasourceTypeDto.Database && !string.IsNullOrWhiteSpace(ConnectorName) && !string.IsNullOrWhiteSpace(Query));
        }
    }

    
}
