/*
 * Holds a copied container's grid size, row and column position, container type and navigation
 * item id, without any portlets.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;

namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer;

public class CopiedPortletContainerDto
{
    public int SizeX { get; set; }
    public int SizeY { get; set; }
    public int Row { get; set; }
    public int Col { get; set; }
    public PortletContainerType Type { get; set; }
    public int NavigationItemId { get; set; }
}
