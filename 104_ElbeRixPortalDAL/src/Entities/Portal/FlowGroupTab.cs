/*
 * Entity pairing a tab id with a role path string.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class FlowGroupTab : Entity<int>
    {
        public virtual int TabId { get; set; }
        public virtual string RolePath { get; set; }
    }
}
