namespace Elberix.Flow.Client.Portal2.Dto.Datasources
{
    /// <summary>
    /// Sort order
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// None
        /// </summary>
        none,
        /// <summary>
        /// Ascending
        /// </summary>
        asc,
        /// <summary>
        /// Descending
        /// </summary>
        desc
    }
}
