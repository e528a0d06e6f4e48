namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Used to check if a global variables exists on import
    /// </summary>
    public class GlobalVariableDto
    {
        /// <summary>
        /// Global constant code
        /// </summary>
        public string Code { get; set; }
    }
}
