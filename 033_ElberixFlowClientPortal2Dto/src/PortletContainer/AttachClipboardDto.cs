/*
 * Pairs a list of portlet ids with a portlet container.
 */
namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer
{
    using System.Collections.Generic;

    public class AttachClipboardDto
    {
        public List<int> PortletIds { get; set; }
        public PortletContainerDto PortletContainer { get; set; }
    }
}
