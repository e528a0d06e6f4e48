using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Carries version information
    /// </summary>
    public class EnterDto
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        public string Environment { get; set; }

        public List<string> LanguageCodes { get; set; }
    }
}
