/*
 * Extends the base portlet fields with header colors, a configuration string, a container id, an
 * optional decimal size and a state.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;

namespace Elberix.Flow.Client.Portal2.Dto
{
    public class PortletDto : PortletBaseDto
    {
        public string HeaderColor { get; set; }
        public string HeaderTextColor { get; set; }
        public string Configuration { get; set; }
        public int PortletContainerId { get; set; }
        public decimal? Size { get; set; }
        public PortletState PortletState { get; set; }
    }
}
