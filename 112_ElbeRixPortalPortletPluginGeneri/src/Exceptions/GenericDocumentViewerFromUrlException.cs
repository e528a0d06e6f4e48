namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Exceptions
{
    /// <summary>
    /// Represents custom exception returned in case of error when processing document from url
    /// </summary>
    public class GenericDocumentViewerFromUrlException
    {
        /// <summary>
        /// Gets or sets exception type
        /// </summary>
        public string ExceptionType { get; set; }

        /// <summary>
        /// Gets or sets exception message
        /// </summary>
        public string ExceptionMessage { get; set; }
    }
}
