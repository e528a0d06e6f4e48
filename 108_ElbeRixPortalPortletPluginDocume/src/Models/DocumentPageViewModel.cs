using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    /// <summary>
    /// Document pageview model of document list.
    /// </summary>
    public class DocumentPageViewModel
    {
        /// <summary>
        /// list of document will be shows on grid.
        /// </summary>
        public IList<DocumentViewModel> Documents { get; set; }

        /// <summary>
        /// Total number of documents in database.
        /// </summary>
        public int Total { get; set; }
    }
}
