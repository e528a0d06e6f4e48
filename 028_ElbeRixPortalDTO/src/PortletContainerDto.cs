using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Represents a container which can contain multiple portlets and vertical space in Sections
    /// </summary>
    public class PortletContainerDto
    {
        /// <summary>
        /// Container identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Container unique code
        /// </summary>
        public Guid Code { get; set; }

        /// <summary>
        /// Container layout order identifier
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// User friendly title of the container
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Unique container name
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Container width / 12
        /// </summary>
        public short Width { get; set; }

        /// <summary>
        /// Container height
        /// </summary>
        public short Height { get; set; }

        /// <summary>
        /// Hide container header
        /// </summary>
        public bool IsHeaderDisabled { get; set; }

        /// <summary>
        /// Container header color (HEX)
        /// </summary>
        public string HeaderColor { get; set; }

        /// <summary>
        /// Container header text color (HEX)
        /// </summary>
        public string HeaderTextColor { get; set; }

        /// <summary>
        /// Portlet layout type within the container
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// [Grid] Column width of portlets in the container
        /// </summary>
        public int GridColumnWidth { get; set; }

        /// <summary>
        /// List of portlets belonging to the container
        /// </summary>
        public IList<PortletDto> Portlets { get; set; }
    }
}
