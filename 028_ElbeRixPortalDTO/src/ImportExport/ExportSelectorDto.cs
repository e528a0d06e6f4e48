namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Used to select what data should be exported on Export of the configurations
    /// </summary>
    public class ExportSelectorDto
    {
        /// <summary>
        /// Export portal data
        /// </summary>
        public bool Portal { get; set; }

        /// <summary>
        /// Export Docs data
        /// </summary>
        public bool DocMan { get; set; }
    }
}
