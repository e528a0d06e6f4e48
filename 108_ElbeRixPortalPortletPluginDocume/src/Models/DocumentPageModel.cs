/*
 * Response of the list controller: the current page of documents, plus a Total that is computed
 * separately for paging.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class DocumentPageModel
    {
        public IList<DocumentViewModel> Documents { get; set; }
        public int Total { get; set; }
    }
}
