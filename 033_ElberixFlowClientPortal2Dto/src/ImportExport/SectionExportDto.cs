/*
 * Exported section holding its portlet containers; that list starts null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class SectionExportDto
{
    public IList<PortletContainerExportDto> PortletContainers { get; set; }
}
