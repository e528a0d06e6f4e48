/*
 * Exported portlet that extends PortletBaseDto with header colors, a configuration string, its
 * state and an optional size.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class PortletExportDto : PortletBaseDto
{
    public string HeaderColor { get; set; }
    public string HeaderTextColor { get; set; }
    public string Configuration { get; set; }
    public PortletState PortletState { get; set; }
    public decimal? Size { get; set; }
}
