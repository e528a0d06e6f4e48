/*
 * Base for exported items, holding portlet containers and role names. Both lists start empty, so
 * derived types can add to them without null checks.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class BaseExportDto
{
    public IList<PortletContainerExportDto> PortletContainers { get; set; }
    public IList<string> FlowRoles { get; set; }
    public BaseExportDto()
    {
        PortletContainers = new List<PortletContainerExportDto>();
        FlowRoles = new List<string>();
    }
}
