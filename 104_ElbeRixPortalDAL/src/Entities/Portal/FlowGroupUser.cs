/*
 * An entity holding one user name under an integer id.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class FlowGroupUser : Entity<int>
    {
        public virtual string UserName { get; set; }
    }
}
