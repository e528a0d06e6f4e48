using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

/// <summary>
/// Mutable form of BinaryDataSourceExecution. WorkflowId may be empty here, since this type runs no
/// check.
/// </summary>
public sealed class BinaryDataSourceExecutionDto
{
    /// <summary>
    /// Workflow to get data from
    /// </summary>
    public Guid WorkflowId { get; set; }

    /// <summary>
    /// Search criteria from search field (Search string,Column code)
    /// </summary>
    public Dictionary<string, object> RowFilter { get; set; }

    /// <summary>
    /// A dictionary of global variables (Guid, Value)
    /// </summary>
    public Dictionary<string, string> GlobalVariables { get; set; }
}
