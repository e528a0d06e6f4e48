namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Models
{
    /// <summary>
    /// The document a data source row holds: its content and MIME type.
    /// </summary>
    public class Document
    {
        public string MimeType { get; set; }

        public byte[] Content { get; set; }
    }
}
