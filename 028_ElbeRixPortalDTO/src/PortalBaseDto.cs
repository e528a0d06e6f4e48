using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Base class for portal update requests. Used for portal import and update requests.
    /// </summary>
    public class PortalBaseDto : BaseDto
    {
        /// <summary>
        /// Portal identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique portal code
        /// </summary>
        public Guid Code { get; set; }

        /// <summary>
        /// End user friendly portal title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// List of tabs to only update
        /// </summary>
        public IList<TabBaseDto> Tabs { get; set; }

        /// <summary>
        /// List of properties to only update
        /// </summary>
        public IList<PortalPropertyDto> Properties { get; set; }
    }
}
