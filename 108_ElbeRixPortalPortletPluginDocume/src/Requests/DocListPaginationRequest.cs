using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>
    /// Document List request to server from client.
    /// </summary>
    [Route("/plugins/documentManagementList", "POST")]
    public class DocListPaginationRequest
    {
        /// <summary>
        /// start index number
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Record to show in one page
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>In case of search from a Tree that has already a selection, 
        /// the list is filtered on the selected node.
        /// SelectedNodeValue is equal to 0 in the alphanumeric search. </summary>
        public int SelectedNodeValue { get; set; }

        /// <summary>
        /// This is sent unchanged to the storage API, like every field here except RolePaths. The
        /// list service replaces RolePaths with the session's roles before posting.
        /// </summary>
        public int StartNodeValue { get; set; }
        /// <summary>
        /// Media String to search with paramter
        /// </summary>
        public string Search { get; set; }

        /// <summary>
        /// should include sub folder
        /// </summary>
        public bool IncludeSubFolders { get; set; }

        /// <summary>
        /// order of data set 
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        ///  those roles which are assigned to users..
        /// </summary>
        public List<string> RolePaths { get; set; }
    }
}
