/*
 * Request body for the document list. It carries the paging window (StartIndex, PageSize), the
 * folder to start from, an optional search text and whether subfolders are included.
 */
namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class DocListPagination
    {
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public string HierarchyPath { get; set; }
        public int StartNodeValue { get; set; }
        public string Search { get; set; }
        public bool IncludeSubFolders { get; set; }
    }
}
