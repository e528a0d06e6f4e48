using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Contains all information on a portal
    /// </summary>
    public class PortalDto : PortalBaseDto
    {
        /// <summary>
        /// Sections, containers, portlets, including layout information
        /// </summary>
        public new IList<TabDto> Tabs { get; set; }
    }
}
