/*
 * Key/value string pair tied to a portal by PortalId.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class PortalProperty : Entity<int>
    {
        public virtual string PropertyKey { get; set; }
        public virtual string PropertyValue { get; set; }
    }
}
