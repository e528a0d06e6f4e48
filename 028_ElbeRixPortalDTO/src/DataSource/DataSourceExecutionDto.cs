/*
 * Gathers what one data source request needs: the portlet, query or workflow to run, the
 * connector, flags that steer caching and checks, grouping, search and sort predicates, row
 * filters, global variables and the session object.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class DataSourceExecutionDto
    {
        public int PortletId { get; set; }
        public string DataSourceType { get; set; }
        public Guid QueryId { get; set; }
        public string ConnectorName { get; set; }
        public string Query { get; set; }
        public string OutputVariable { get; set; }
        public Guid WorkflowId { get; set; }
        public bool IgnoreExecutionCheck { get; set; }
        public bool CheckColumnsForFiltering { get; set; }
        public bool RefreshWorkflowCache { get; set; }
        public bool UseIndividualCache { get; set; }
        public GroupPredicateDto Group { get; set; }
        public List<SearchPredicateDto> Search { get; set; }
        public List<SortPredicateDto> Sort { get; set; }
        public Dictionary<string, string> RowFilter { get; set; }
        public Dictionary<string, string> GlobalVariables { get; set; }
        public IWebSession Session { get; set; }

        /// <summary>
        /// Search and Sort start as empty lists so predicates can be added at once, while Group,
        /// RowFilter, GlobalVariables and Session stay null until a caller sets them.
        /// </summary>
        public DataSourceExecutionDto() 
        {
            Search = new List<SearchPredicateDto> ();
            Sort = new List<SortPredicateDto>();
        }
    }
}
