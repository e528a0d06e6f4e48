namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Base information of a plugin
    /// </summary>
    public class PluginBaseDto
    {
        /// <summary>
        /// Plugin identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique plugin code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Plugin description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Whether the plugin can be redrawn
        /// </summary>
        public bool IsRedrawable { get; set; }

        /// <summary>
        /// Plugin version, matched against a licence's plugin versions
        /// </summary>
        public string Version { get; set; }
    }
}
