namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Different types of inputs that a workflow is able to receive
    /// </summary>
    public enum SharedPredefinedWorkflowInput
    {
        /// <summary>
        /// Workflow without any data
        /// </summary>
        [SharedFriendlyName("Empty")]
        Empty,
        /// <summary>
        /// Workflow that receives paged list of entities and a filter term
        /// </summary>
        [SharedFriendlyName("Datasource with Pagination and Filtering")]
        DataSourceWithPagingAndFiltering,
        /// <summary>
        /// Workflow that receives a datasource capability
        /// </summary>
        [SharedFriendlyName("Datasource")]
        DataSource,
        /// <summary>
        /// Workflow that receives an operation and data capability
        /// </summary>
        [SharedFriendlyName("Operation and Data")]
        VisualPlanning
    }
}
