namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public class PortalProperty : Entity<int>
	{
		/// <summary>
		/// Free key and value pair for portal-wide settings.
		/// </summary>
		public virtual string PropertyKey { get; set; }
		public virtual string PropertyValue { get; set; }
	}
}
