namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// A command that a portlet can run, carried in an export.
    /// </summary>
    public class CommandExportDto
    {
         /// <summary>
        /// Property for Id.
        /// Internal use.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Property for CommandType.
        /// </summary>
        /// <value>Can be either of these:
        /// clientapi
        /// url
        /// </value>
        public string CommandType { get; set; }
        /// <summary>
        /// Property for Code.
        /// If command type is clientapi then Method is the only valid value.
        /// If command type is url the code is the actual url.
        /// </summary>
        public string Code { get; set; } 
    }
}
