using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Base class for tab update and import requests
    /// </summary>
    public class TabBaseDto
    {
        /// <summary>
        /// Tab identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique tab code
        /// </summary>
        public Guid Code { get; set; }

        /// <summary>
        /// Tab title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Tab names used to reference the tab
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Tab description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Order identifier of the tab on a page
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Defines how often the page tab will be automatically refreshed with new data
        /// </summary>
        public int TimeWithoutRefresh { get; set; }

        /// <summary>
        /// List of Flow roles that are allowed to see the tab
        /// </summary>
        public IList<string> FlowRoles { get; set; }
    }
}
