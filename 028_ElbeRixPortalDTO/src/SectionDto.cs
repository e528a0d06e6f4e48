using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Represents a section - a horizontal page area
    /// </summary>
    public class SectionDto
    {
        /// <summary>
        /// Section identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Order identified on the page. Sections are displayed from the lowest orderId to the highest
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// List of containers belonging to the section
        /// </summary>
        public IList<PortletContainerDto> PortletContainers { get; set; }
    }
}
