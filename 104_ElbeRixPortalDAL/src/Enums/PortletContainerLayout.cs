namespace ElbeRix.Portal.DAL.Enums
{
    /// <summary>
    /// Type of layout
    /// </summary>
    public enum PortletContainerLayout
    {
        /// <summary>
        /// Tab
        /// </summary>
        Tab,
        /// <summary>
        /// Rows
        /// </summary>
        Row,
        /// <summary>
        /// Grid
        /// </summary>
        Grid
    }
}
