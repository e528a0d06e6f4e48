using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

/// <summary>
/// Built only through CreateInstance, and the private constructor rejects an empty workflow id.
/// </summary>
public sealed class BinaryDataSourceExecution
{
    public static BinaryDataSourceExecution CreateInstance(
        Guid workflowId,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables)
    {
        return new BinaryDataSourceExecution(workflowId, rowFilter, globalVariables);
    }
    private BinaryDataSourceExecution(
        Guid workflowId,
        Dictionary<string, object> rowFilter,
        Dictionary<string, string> globalVariables
    )
    {
        // Throws ArgumentException for Guid.Empty. Null dictionaries are accepted and stored as
        // null.
        if (workflowId == Guid.Empty)
        {
            throw new ArgumentException("WorkflowId cannot be empty guid");
        }
        WorkflowId = workflowId;
        // Dictionaries are kept by reference, so later changes by the caller show through.
        RowFilter = rowFilter;
        GlobalVariables = globalVariables;
    }

    /// <summary>
    /// Workflow to get data from
    /// </summary>
    public Guid WorkflowId { get; }

    /// <summary>
    /// Search criteria from search field (Search string,Column code)
    /// </summary>
    public Dictionary<string, object> RowFilter { get; }

    /// <summary>
    /// A dictionary of global variables (Guid, Value)
    /// </summary>
    public Dictionary<string, string> GlobalVariables { get; }
}
