/*
 * Mutable request form of a data source run. It has the same fields as DataSourceExecution, plus
 * PortletId and SkipGlobalVariablesValidationLogic, the latter named like CreateInstance's
 * optional parameter.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class DataSourceExecutionDto
{   
    public int PortletId { get; set; }
    public string DataSourceType { get; set; }
    public string ConnectorName { get; set; }
    public string Query { get; set; }
    public string OutputVariable { get; set; }
    public Guid WorkflowId { get; set; }
    public bool IgnoreExecutionCheck { get; set; }
    public bool RefreshWorkflowCache { get; set; }
    public bool UseIndividualCache { get; set; }
    public bool UseGlobalVariables { get; set; }
    public bool CheckColumnsForFiltering { get; set; }
    public GroupPredicateDto Group { get; set; }
    public List<SearchPredicateDto> Search { get; set; }
    public List<SortPredicateDto> Sort { get; set; }
    public Dictionary<string, object> RowFilter { get; set; }
    public Dictionary<string, string> GlobalVariables { get; set; }
    public bool SkipGlobalVariablesValidationLogic { get; set; }
    public DataSourceExecutionDto()
    {
        // Only Search and Sort are created empty; Group, RowFilter and GlobalVariables start null.
        Search = new List<SearchPredicateDto>();
        Sort = new List<SortPredicateDto>();
    }
}
