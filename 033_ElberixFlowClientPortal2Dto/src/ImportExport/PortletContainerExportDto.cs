/*
 * Export layout of one portlet container: title, order, grid size and position, container type,
 * header settings and the portlets it holds. Portlets starts as an empty list, while Id and
 * AutoHideHeader may be null.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class PortletContainerExportDto
{
    public int? Id { get; set; }
    public string Title { get; set; }
    public int OrderId { get; set; }
    public int SizeX { get; set; }
    public int SizeY { get; set; }
    public int Row { get; set; }
    public int Col { get; set; }
    public PortletContainerType Type { get; set; }
    public bool? AutoHideHeader { get; set; }
    public string HeaderVisibility { get; set; }
    public IList<PortletExportDto> Portlets { get; set; }
    
    public PortletContainerExportDto()
    {
        Portlets = new List<PortletExportDto>();
    }
}
