/*
 * Requests map data for a portlet from two independent sources, real-time and static. Each source
 * has its own type, workflow id, output variable, query, connector name and global-variable flag,
 * so the two sources can be of different kinds. Search and GlobalVariables have no per-source
 * copy.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Map;

public class MapCommand
{
    public int PortletId { get; set; }
    public bool RefreshWorkflowCache { get; set; }
    public bool IsMultiple { get; set; }
    public string RealTimeDataSourceType { get; set; }
    public string RealTimeWorkflowOutputVariable { get; set; }
    public bool RealTimeUseGlobalVariables { get; set; }
    public Guid RealTimeWorkflowId { get; set; }
    public string RealTimeQuery { get; set; }
    public string RealTimeConnectorName { get; set; }
    public string StaticDataSourceType { get; set; }
    public string StaticWorkflowOutputVariable{ get; set; }
    public bool StaticUseGlobalVariables { get; set; }
    public Guid StaticWorkflowId { get; set; }
    public string StaticQuery { get; set; }
    public string StaticConnectorName { get; set; }
    public List<SearchPredicateDto> Search { get; set; }
    public Dictionary<string, string> GlobalVariables { get; set; }
        
    /// <summary>
    /// Only Search starts as an empty list; GlobalVariables stays null until it is set.
    /// </summary>
    public MapCommand()
    {
        Search = new List<SearchPredicateDto>();
    }
}
