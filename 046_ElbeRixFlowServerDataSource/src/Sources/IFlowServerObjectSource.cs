/*
 * Declares the storage contract for server flow objects, their versions and stored binary data,
 * folders, distributed versions, app short-name counters and schedule configurations. Objects and
 * versions are separate records linked by Guid identities. Binary data is keyed by a data version
 * identifier: it is read back as a Stream, and it is written through a callback that is handed the
 * destination stream. Many queries take a withArchive flag that widens the result to archived
 * records; most of these default it to false. Callers depend only on these members, and
 * implementations choose the backing store.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IFlowServerObjectSource
{
	void CreateFlowServerObject( ServerFlowObject serverFlowObject );

	List<ServerFlowObject> GetFlowServerObjects( bool withArchive = false );

	/// <summary>
	/// Returns object and version-list pairs as an IEnumerable rather than a list, so it may be
	/// evaluated lazily; enumerate it once or materialise it.
	/// </summary>
	IEnumerable<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>> GetNonDeletedObjectsAndVersions();

	List<ServerFlowObject> GetFlowServerObjectsByIds( IEnumerable<Guid> identities, bool withArchive );

	ServerFlowObject GetFlowServerObjectOrNull( Guid objectIdentity );

	void UpdateServerObject( ServerFlowObject serverFlowObject );

	void UpdateServerObjects( IEnumerable<ServerFlowObject> serverFlowObjects );

	void DeleteServerObjects( IEnumerable<ServerFlowObject> serverFlowObjects );

	void DeleteFlowServerObjectScheduleConfiguration( Guid identifier );

	List<SharedFlowServerObjectVersion> GetFlowServerObjectVersions( bool withArchive = false );

	IReadOnlyDictionary<Guid, int> GetTotalVersionCounts();

	List<SharedFlowServerObjectVersion> GetFlowServerObjectVersionsByIds( IEnumerable<Guid> identities, bool withArchive = false );

	/// <summary>
	/// Unlike the parameterless overload, withArchive has no default here, and the result is
	/// wrapped in a SharedArchivableQueryResult rather than a plain list.
	/// </summary>
	SharedArchivableQueryResult<SharedFlowServerObjectVersion> GetFlowServerObjectVersions( Guid objectIdentity,
		bool withArchive );

	SharedFlowServerObjectVersion GetActiveServerObjectVersionOrNull( Guid objectIdentity );

	int GetFlowServerObjectVersionsCount( Guid objectIdentity );

	SharedFlowServerObjectVersion GetFlowServerObjectVersionOrNull( Guid versionIdentity );

	void InsertOrReplaceFlowServerObjectVersion( SharedFlowServerObjectVersion sharedFlowServerObjectVersion );

	void UpdateFlowServerObjectVersion( SharedFlowServerObjectVersion version );

	void UpdateFlowServerObjectVersions( IEnumerable<SharedFlowServerObjectVersion> versions );

	void DeleteFlowServerObjectVersion( Guid versionIdentifier );

	bool HasFlowServerObjectData( Guid dataVersionIdentifier );

	System.IO.Stream ReadFlowServerObjectData( Guid dataVersionIdentifier );

	/// <summary>
	/// The caller does not open a stream itself: it passes a writer callback that receives the
	/// destination stream, and gets back a ValueTask to await.
	/// </summary>
	System.Threading.Tasks.ValueTask WriteFlowServerObjectData( Guid dataVersionIdentifier, Func<System.IO.Stream, System.Threading.Tasks.ValueTask> writer );

	/// <summary>
	/// For the given version Guids, the callback is handed a Guid and two streams, and the
	/// signature alone does not fix which stream is read and which is written.
	/// </summary>
	System.Threading.Tasks.ValueTask ProcessFlowServerObjectData( IEnumerable<Guid> versions, Func<Guid, System.IO.Stream, System.IO.Stream, System.Threading.Tasks.ValueTask> writer );

	string GetFlowServerObjectDataFilePath( Guid dataVersionIdentifier );

	/// <summary>
	/// Takes the whole version object, whereas DeleteFlowServerObjectVersion removes by identifier
	/// only.
	/// </summary>
	void DeleteFlowServerObjectDataAndVersion( SharedFlowServerObjectVersion flowServerObjectVersion );

	List<SharedFlowServerFolder> GetFlowServerFolders( bool withArchive = false );

	void SaveFlowServerFolder( SharedFlowServerFolder serverFlowFolder );

	void DeleteFlowServerFolders( IEnumerable<SharedFlowServerFolder> serverFlowFolders );

	SharedDistributedVersion GetDistributedVersionOrNull( Guid distributedVersionId );

	void InsertOrReplaceDistributedVersion( SharedDistributedVersion distributedVersion );

	List<SharedDistributedVersion> GetDistributedVersions();

	List<SharedDistributedVersion> GetDistributedVersions( Guid serverObjectIdentifier );

	/// <summary>
	/// Uses the same callback pattern as WriteFlowServerObjectData, keyed by the distributed
	/// version id; ReadDistributedVersionData is its read counterpart.
	/// </summary>
	System.Threading.Tasks.ValueTask SaveDistributedVersionData( Guid distributedVersionId, Func<System.IO.Stream, System.Threading.Tasks.ValueTask> writer );

	SharedFlowServerFolder GetFlowServerFolderById( Guid folderIdentifier );

	System.IO.Stream ReadDistributedVersionData( Guid distributedVersionId );

	ServerAppShortNameCounter GetServerAppShortNameCounterOrNull( string appShortName );

	void SaveServerAppShortNameCounter( ServerAppShortNameCounter appShortNameCounter );

	IEnumerable<ServerAppShortNameCounter> GetServerAppShortNameCounters();

	List<SharedFlowServerFolder> GetApplicationPackageFolders( List<Guid> appPackFoldersIds );

	SharedFlowServerObjectScheduleConfiguration GetScheduleConfiguration( Guid serverObjectIdentifier );

	void SaveScheduleConfiguration( SharedFlowServerObjectScheduleConfiguration config );

	IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations();

	/// <summary>
	/// The status is passed as a plain string keyed by the server object identifier, not as a typed
	/// value.
	/// </summary>
	void UpdateWorkflowScheduleStatus( Guid serverObjectIdentifier, string status );
}
