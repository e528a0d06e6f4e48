namespace Elberix.Flow.Client.Portal2.Dto.Datasources
{
    /// <summary>
    /// Filter logic
    /// </summary>
    public enum SearchLogic
    {
        /// <summary>
        /// AND
        /// </summary>
        AND,
        /// <summary>
        /// OR
        /// </summary>
        OR
    }
}
