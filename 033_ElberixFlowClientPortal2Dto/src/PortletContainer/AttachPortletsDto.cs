namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer
{
    using System.Collections.Generic;

    /// <summary>
    /// Moves several widgets into one container; it is the list form of AttachPortletDto.
    /// </summary>
    public class AttachPortletsDto
    {
        /// <summary>
        /// Container where portlet is target to attach to.
        /// </summary>
        public int TargetPortletContainerId { get; set; }

        /// <summary>
        /// Id of portlet that will be attached to target container.
        /// </summary>
        public List<int> PortletIds { get; set; }
    }
}
