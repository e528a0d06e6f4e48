namespace Elberix.Flow.Client.Portal2.Dto.ImportExport
{
    /// <summary>
    /// Types that can be in the associated data
    /// </summary>
    public enum AssociatedDataType
    {
        /// <summary>
        /// Connector
        /// </summary>
        Connector,
        /// <summary>
        /// Workflow
        /// </summary>
        Workflow
    }
}
