using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents a section with children to be exported
    /// </summary>
    public class SectionExportDto
    {
        /// <summary>
        /// Unique identifier of the section. Uses only during exports, never used during imports
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Order of the section on the page. Sections are ordered by their orderId
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// List of child containers belonging to this section
        /// </summary>
        public IEnumerable<ExportDto<PortletContainerExportDto>> Children { get; set; }
    }
}
