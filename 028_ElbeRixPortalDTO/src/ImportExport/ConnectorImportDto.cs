namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Holds required connector information for a successfull import
    /// </summary>
    public class ConnectorImportDto
    {
        /// <summary>
        /// Connector name, the same as on export
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// New connector name, if renaming. If no renaming, is null.
        /// </summary>
        public string NewName { get; set; }
    }
}
