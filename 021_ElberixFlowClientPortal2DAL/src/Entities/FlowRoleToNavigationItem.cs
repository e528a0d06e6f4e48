/*
 * Links a navigation item, by its int Id, to one role path string.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public class FlowRoleToNavigationItem : Entity<int>
	{
		public virtual int NavigationItemId { get; set; }
		public virtual string RolePath { get; set; }
	}
}
