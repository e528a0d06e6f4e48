/*
 * Section level of the export tree: tabs hold sections, sections hold portlet containers.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class SectionExportDto
    {
        public int Id { get; set; }

        public int OrderId { get; set; }

        public IEnumerable<ExportDto<PortletContainerExportDto>> Children { get; set; }
    }
}
