/*
 * Holds one portlet's title, identifier, configuration and type strings, header colours, order and
 * optional size. PortletContainerId holds the owning container's Id as a plain int.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public class Portlet : Entity<int>
	{
		public virtual string Title { get; set; }
        public virtual string UniqueIdentifier { get; set; }
        public virtual string Configuration { get; set; }
		public virtual string PortletType { get; set; }
		public virtual string HeaderColor { get; set; }
        public virtual string HeaderTextColor { get; set; }
        public virtual int OrderId { get; set; }
        public virtual int PortletContainerId { get; set; }
        public virtual decimal? Size { get; set; }
        /// <summary>
        /// Several PortletState names are aliases, so Draft, Published, Ok and Copied are stored as
        /// New or Configured.
        /// </summary>
        public virtual DAL.Enums.PortletState PortletState { get; set; }

        public static class Reveal
        {
            /// <summary>
            /// Sets the protected Id from outside the entity hierarchy.
            /// </summary>
            public static void SetId(Portlet p, int id)
            {
                p.Id = id;
            }
        }
    }
}
