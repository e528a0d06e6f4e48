using Elberix.Flow.Client.Portal2.Dto.Datasources;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Map
{
    /// <summary>
    /// Dto for map real time data retrieval
    /// </summary>
    public class MapRealTimeCommand
    {
        /// <summary>
        /// ID of map portlet
        /// </summary>
        public int PortletId { get; set; }

        /// <summary>
        /// Set to true to refresh workflow variables.
        /// </summary>
        public bool RefreshWorkflowCache { get; set; }

        /// <summary>
        /// List of search predicates
        /// </summary>
        public List<SearchPredicateDto> Search { get; set; }

        /// <summary>
        /// Get new instance of command
        /// </summary>
        public MapRealTimeCommand()
        {
            // Like the multiple-markers command, Search starts empty rather than null. A caller
            // that adds no predicates therefore sends an empty filter list, and an explicit null
            // in the payload overrides this default.
            Search = new List<SearchPredicateDto>();
        }
    }
}
