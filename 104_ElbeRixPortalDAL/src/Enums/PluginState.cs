namespace ElbeRix.Portal.DAL.Enums
{
    /// <summary>
    /// Type of State
    /// </summary>
    public enum PluginState
    {
        /// <summary>
        /// Indicates that the plugin is fully installed.
        /// </summary>
        Installed,
        /// <summary>
        /// Indicates that the plugin is obsolete.
        /// </summary>
        Obsolete
    }
}
