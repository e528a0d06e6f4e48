namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// A list of values exported with a portlet; the Lov content block holds a JSON list of these.
    /// </summary>
    public class LovExportDto
    {
        /// <summary>
        /// Property for Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Property for LovText.
        /// </summary>
        public string LovText { get; set; }

        /// <summary>
        /// Property for LovValue.
        /// </summary>
        public string LovValue { get; set; }

        /// <summary>
        /// Property for DataSourceType.
        /// </summary>
        /// <value>Must be either of these:
        /// Query|Workflow|LovText|LovValue|Number|HEL|Others
        /// </value>
        public string DataSourceType { get; set; }

        /// <summary>
        /// Query a list of values belongs too.
        /// </summary>
        public QueryExportDto Query { get; set; }

        /// <summary>
        /// Workflow a list of values belongs too.
        /// </summary>
        public WorkflowExportDto Workflow { get; set; }
    }
}
