namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public class Migration : Entity<int>
	{
		/// <summary>
		/// Stamp of an applied migration; a stored row means that step has already run.
		/// </summary>
		public virtual int MigrationTimeStamp { get; set; }
	}
}
