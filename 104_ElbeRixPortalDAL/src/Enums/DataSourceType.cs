namespace ElbeRix.Portal.DAL.Enums
{
    /// <summary>
    /// Data source of portlet
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// Database
        /// </summary>
        Database,
        /// <summary>
        /// Workflow
        /// </summary>
        Workflow,
        /// <summary>
        /// Used when a portlet has no data source.
        /// </summary>
        None
    }
}
