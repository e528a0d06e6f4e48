/*
 * Holds the outcome of fetching a document by URL: the fetched bytes, or error text plus any
 * remote exception details.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Models
{
    public class ExecResult
    {

        public string Error { get; set; }
        public bool Success { get; set; } = false;
        public string InternalMessage { get; set;}
        public string ExceptionType { get; set; }
        public byte[] Content { get; set; }
    }
}
