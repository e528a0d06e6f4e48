using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Tab data object
    /// </summary>
    public class TabDto : TabBaseDto
    {
        /// <summary>
        /// List of sections
        /// </summary>
        public IList<SectionDto> Sections { get; set; }
    }
}
