/*
 * Pairs a list of portlet ids with a copied container's layout.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer;

public class CopiedPortletsDto
{
    public List<int> PortletIds { get; set; }
    public CopiedPortletContainerDto CopiedPortletContainer { get; set; }
}
