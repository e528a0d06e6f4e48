namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    /// <summary>
    /// The possible types of query settings sorting.
    /// </summary>
    public enum SharedQuerySortOrder
    {
        /// <summary>
        /// None is the default value zero, so an unset sort order reads as no sorting.
        /// </summary>
        None,
        Ascending,
        Descending,
    }
}
