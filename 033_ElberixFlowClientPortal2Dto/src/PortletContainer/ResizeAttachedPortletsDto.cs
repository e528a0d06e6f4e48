namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer
{
    /// <summary>
    /// Sets the relative sizes of two neighbouring widgets after a split is dragged; for example
    /// Size1 0.3 and Size2 0.7 for a 30/70 split.
    /// </summary>
    public class ResizeAttachedPortletsDto
    {
        /// <summary>
        /// Container where resize is target to work in.
        /// </summary>
        public int PortletContainerId { get; set; }

        /// <summary>
        /// Id of first portlet to calculate resize on.
        /// </summary>
        public int Id1 { get; set; }

        /// <summary>
        /// Id of second portlet to calculate resize on.
        /// </summary>
        public int Id2 { get; set; }

        /// <summary>
        /// The relative size of the first portlet
        /// </summary>
        public decimal Size1 { get; set; }

        /// <summary>
        /// The relative size of the last portlet
        /// </summary>
        public decimal Size2 { get; set; }
    }
}
