using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
	[Table("DBFlowServerObjectVersion")]
	public class FlowServerObjectVersionRecord : IArchivableRecord
	{
		[PrimaryKey()]
		public Guid VersionIdentifier { get; set; }
		[Indexed()]
		public Guid ServerObjectIdentifier { get; set; }
		/// <summary>
		/// VersionDependencies holds identifiers joined by ';' in "N" form, 32 hex digits without
		/// hyphens, for example "a;b" for two.
		/// </summary>
		public string DataIdentifier { get; set; }
		public Guid SourceVersionIdentityOrEmpty { get; set; }
		public int VersionNumber { get; set; }
		public DateTime CheckInTime { get; set; }
		public string CheckInUser { get; set; }
		public bool IsActiveVersion { get; set; }
		public ServerObjectVersionState State { get; set; }
		public string CommittMessageOrNull { get; set; }
		public string PublishMessageOrNull { get; set; }
		public string VersionDependencies { get; set; }
		public string VersionMetaData { get; set; }
		public ServerObjectVersionError Errors { get; set; }

		[Indexed()]
		public bool IsArchive { get; set; }

		/// <summary>
		/// CheckInTime keeps its ticks but is re-marked as Local, whatever kind the store returned.
		/// </summary>
		public SharedFlowServerObjectVersion ToDomain(ICrudStoreSerializer serializer)
		{
			return new SharedFlowServerObjectVersion
			{
				VersionIdentifier = VersionIdentifier,
				ServerObjectIdentifier = ServerObjectIdentifier,
				VersionNumber = VersionNumber,
				IsActiveVersion = IsActiveVersion,
				CheckInUser = CheckInUser,
				CheckInTime = new DateTime(CheckInTime.Ticks, DateTimeKind.Local),
				State = State,
				SourceVersionIdentityOrEmpty = SourceVersionIdentityOrEmpty,
				CommittMessageOrNull = CommittMessageOrNull,
				PublishMessageOrNull = PublishMessageOrNull,
				VersionDependencies = VersionDependencies.Split(';').Where(x => !string.IsNullOrEmpty(x)).Select(Guid.Parse).ToList(),
				VersionMetaData = VersionMetaData != null ? serializer.Deserialize<Dictionary<string, string>>(VersionMetaData) : new Dictionary<string, string>(),
				Errors = Errors,
				DataIdentifier = DataIdentifier
			};
		}

		public static FlowServerObjectVersionRecord FromDomain(SharedFlowServerObjectVersion sharedFlowServerObjectVersion, ICrudStoreSerializer serializer)
		{
			return new FlowServerObjectVersionRecord
			{
				VersionIdentifier = sharedFlowServerObjectVersion.VersionIdentifier,
				ServerObjectIdentifier = sharedFlowServerObjectVersion.ServerObjectIdentifier,
				VersionNumber = sharedFlowServerObjectVersion.VersionNumber,
				IsActiveVersion = sharedFlowServerObjectVersion.IsActiveVersion,
				CheckInUser = sharedFlowServerObjectVersion.CheckInUser,
				CheckInTime = sharedFlowServerObjectVersion.CheckInTime,
				State = sharedFlowServerObjectVersion.State,
				SourceVersionIdentityOrEmpty = sharedFlowServerObjectVersion.SourceVersionIdentityOrEmpty,
				CommittMessageOrNull = sharedFlowServerObjectVersion.CommittMessageOrNull,
				PublishMessageOrNull = sharedFlowServerObjectVersion.PublishMessageOrNull,
				VersionDependencies = sharedFlowServerObjectVersion.VersionDependencies != null ? string.Join(";", sharedFlowServerObjectVersion.VersionDependencies.Select(x => x.ToString("N"))) : string.Empty,
				VersionMetaData = serializer.Serialize(sharedFlowServerObjectVersion.VersionMetaData ?? new Dictionary<string, string>()),
				Errors = sharedFlowServerObjectVersion.Errors,
				DataIdentifier = sharedFlowServerObjectVersion.DataIdentifier,
			};
		}

		/// <summary>
		/// The archive key is the version identifier, matching the primary key.
		/// </summary>
		public object GetKey()
		{
			return VersionIdentifier; 
		}
	}
}
