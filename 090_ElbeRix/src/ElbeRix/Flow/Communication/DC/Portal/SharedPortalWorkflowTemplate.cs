namespace ElbeRix.Flow.Communication.DC.Portal
{
    /// <summary>
    /// Portal page template with data sources.
    /// </summary>
    public enum SharedPortalWorkflowTemplate
    {
        /// <summary>
        /// Values follow declaration order; reordering changes what stored or sent numbers mean.
        /// </summary>
        DataSource,
        Crud,
        DataSourceWithPagingAndFiltering
    }
}
