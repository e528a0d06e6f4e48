using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents a portlet container on an export
    /// </summary>
    public class PortletContainerExportDto
    {
        /// <summary>
        /// Container layout order identifier
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Container unique code
        /// </summary>
        public string Code { get; set; }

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
        /// [Grid] Column width of portlets in the container
        /// </summary>
        public int GridColumnWidth { get; set; }

        /// <summary>
        /// Hide container header
        /// </summary>
        public bool IsHeaderDisabled { get; set; }

        /// <summary>
        /// Container header color (HEX)
        /// </summary>
        public string HeaderColor { get; set; }
        
        /// <summary>
        /// Portlet layout type within the container
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// Child objects belonging to this container
        /// </summary>
        public IEnumerable<ExportDto<PortletExportDto>> Children { get; set; }
    }
}
