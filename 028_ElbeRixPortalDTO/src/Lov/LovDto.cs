using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO.Lov
{
    /// <summary>
    /// Represents a list of value item and its datasource
    /// </summary>
    public class LovDto : BaseDto
    {
        /// <summary>
        /// Identifier in the Portal DB
        /// </summary>
        public int Id { get; set; }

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
        public QueryDto Query { get; set; }

        /// <summary>
        /// Linked Workflow, assuming DataSourceType = Workflow
        /// </summary>
        public WorkflowDto Workflow { get; set; }
    }
}
