namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents a command (or query) that has been used in a portlet on Export
    /// </summary>
    public class CommandExportDto
    {
        /// <summary>
        /// Command identifier. Old one when on Export, new one on new Import
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique command identifier across Flow instances
        /// </summary>
        public string CommandType { get; set; }

        /// <summary>
        /// Command code, when command is user-created. For API commands, this is null.
        /// </summary>
        public string Code { get; set; }
    }
}
