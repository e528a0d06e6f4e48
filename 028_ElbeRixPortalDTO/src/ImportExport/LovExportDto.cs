namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents a list of value item and its datasource
    /// </summary>
    public class LovExportDto
    {

        /// <summary>
        /// Unique LOV code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Value displayed as the LOV text
        /// </summary>
        public string LovText { get; set; }

        /// <summary>
        /// Returned value of the LOV selection
        /// </summary>
        public string LovValue { get; set; }

        /// <summary>
        /// LOV data source data type
        /// </summary>
        public string DataSourceType { get; set; }

        /// <summary>
        /// Linked SQL Query, assuming DataSourceType = SQL
        /// </summary>
        public QueryExportDto Query { get; set; }

        /// <summary>
        /// Linked Workflow, assuming DataSourceType = Workflow
        /// </summary>
        public WorkflowExportDto Workflow { get; set; }
    }
}
