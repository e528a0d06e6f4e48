namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// One key and value pair of portal settings.
    /// </summary>
    public class PortalPropertyExportDto
    {
        /// <summary>
        /// Property for PropertyKey.
        /// </summary>
        public string PropertyKey { get; set; }

        /// <summary>
        /// Property for PropertyValue.
        /// </summary>
        public string PropertyValue { get; set; }
    }
}
