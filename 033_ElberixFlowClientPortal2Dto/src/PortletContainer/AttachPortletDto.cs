namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer
{
    /// <summary>
    /// Moves one widget into another container.
    /// </summary>
    public class AttachPortletDto
    {
        /// <summary>
        /// Container where portlet is target to attach to.
        /// </summary>
        public int TargetPortletContainerId { get; set; }

        /// <summary>
        /// Id of portlet that will be attached to target container.
        /// </summary>
        public int PortletId { get; set; }
    }
}
