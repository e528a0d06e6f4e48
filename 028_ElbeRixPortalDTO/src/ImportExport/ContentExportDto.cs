namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents specific content used in a plugin that also needs to be migrated during a Portal data exchange.
    /// </summary>
    public class ContentExportDto
    {
        /// <summary>
        /// Content type identifier. Used to determine which content update mechanism is used/executed.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Content itself - can be serialized JSON, or simple text.
        /// </summary>
        public string ContentData { get; set; }
    }
}
