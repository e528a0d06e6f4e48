using Elberix.Flow.Client.Portal2.Dto.Datasources;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Map
{
    /// <summary>
    /// Dto for map multiple (multiple markers/regions) data retrieval
    /// </summary>
    public class MapMultipleCommand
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
        public MapMultipleCommand()
        {
            // Search starts as an empty list, so code that builds a command can add predicates
            // without a null check. A serializer that finds no search value in the payload keeps
            // this empty list, but an explicit null replaces it.
            Search = new List<SearchPredicateDto>();
        }
    }
}
