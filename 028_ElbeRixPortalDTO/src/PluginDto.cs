using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Plugin including its commands
    /// </summary>
    public class PluginDto : PluginBaseDto
    {
        /// <summary>
        /// Commands of the plugin
        /// </summary>
        public IList<CommandDto> Commands { get; set; }
    }
}
