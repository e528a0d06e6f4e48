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
        Obsolete,
        // a plug-in the portal itself brings (the 6.3.0.4 migration marks them)
        SystemPlugin
    }
}
