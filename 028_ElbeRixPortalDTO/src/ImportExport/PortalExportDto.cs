using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Holds portal information that will be exported to a file by the Export service
    /// </summary>
    public class PortalExportDto
    {
        /// <summary>
        /// Unique portal code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// End user friendly portal title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// List of properties to only update
        /// </summary>
        public IList<PortalPropertyExportDto> Properties { get; set; }

        /// <summary>
        /// Child elements in this container (Tabs)
        /// </summary>
        public IEnumerable<ExportDto<TabExportDto>> Children { get; set; }
    }
}
