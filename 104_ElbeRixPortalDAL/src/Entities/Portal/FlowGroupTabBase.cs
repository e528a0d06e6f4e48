/*
 * Entity carrying only a flow group id besides its Id.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class FlowGroupTabBase : Entity<int>
    {
        public virtual int FlowGroupId { get; set; }
    }
}
