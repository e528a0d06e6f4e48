namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    /// <summary>
    /// Storage Model that return the model of document with parameters.
    /// </summary>
    public class DocumentViewModel
    {
        /// <summary>
        /// Unique identifier for the document
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// File system virtual path and name of the resource.
        /// resource  title is the name of the resource.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///  type for document like pdf etc.
        /// </summary>
        public string DocumentType { get; set; }

        /// <summary>
        /// the media type for document.
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// id binary byte object for documents.
        /// </summary>
        public byte[] Content { get; set; }
    }
}
