using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// Root item of a full portal export.
    /// </summary>
    public class PortalExportDto
    {
        /// <summary>
        /// Property for Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Property for Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Property for PortalPropertys.
        /// </summary>
        public IList<PortalPropertyExportDto> Properties { get; set; }

        /// <summary>
        /// Property for Tabs.
        /// </summary>
        public IEnumerable<ExportDto<TabExportDto>> Children { get; set; }
    }
}
