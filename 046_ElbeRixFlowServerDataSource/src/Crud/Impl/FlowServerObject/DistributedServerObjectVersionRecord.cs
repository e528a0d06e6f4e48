using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
	[Table("DBDistributedServerObjectVersion")]
	public class DistributedServerObjectVersionRecord
	{
		[PrimaryKey()]
		public Guid VersionIdentifier { get; set; }
		/// <summary>
		/// Indexed but not the key, so many version rows can carry the same server object
		/// identifier while VersionIdentifier stays unique.
		/// </summary>
		[Indexed()]
		public Guid ServerObjectIdentifier { get; set; }
		public string Comment { get; set; }
		public DateTime When { get; set; }
		public bool VersionDataSavedOnDisc { get; set; }
		public int OriginVersionNumber { get; set; }

		public SharedDistributedVersion ToDomain()
		{
			return new SharedDistributedVersion
			{
				VersionIdentifier = VersionIdentifier,
				ServerObjectIdentifier = ServerObjectIdentifier,
				Comment = Comment,
				When = When,
				OriginVersionNumber = OriginVersionNumber,
				VersionDataSavedOnDisc = VersionDataSavedOnDisc
			};
		}

		public static DistributedServerObjectVersionRecord FromDomain(SharedDistributedVersion distributedVersion)
		{
			return new DistributedServerObjectVersionRecord
			{
				VersionIdentifier = distributedVersion.VersionIdentifier,
				ServerObjectIdentifier = distributedVersion.ServerObjectIdentifier,
				Comment = distributedVersion.Comment,
				When = distributedVersion.When,
				VersionDataSavedOnDisc = distributedVersion.VersionDataSavedOnDisc,
				OriginVersionNumber = distributedVersion.OriginVersionNumber
			};
		}
	}
}
