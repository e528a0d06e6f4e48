/*
 * Declares storage for designer workflow headers and workflow publications, both looked up by
 * version Guid, plus serialized workflow data and connector tasks stored as strings per workflow
 * version. Headers can also be fetched by identity, so identity and version are separate keys.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IWorkflowSource
{
	List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeaders();

	SharedDesignerWorkflowHeader GetSharedWorkflowHeaderByVersionOrNull( Guid version );

	SharedDesignerWorkflowHeader GetSharedWorkflowHeaderByIdentityOrNull( Guid identity );

	List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeadersByIdentities( List<Guid> identities );

	List<ServerWorkflowPublication> GetWorkflowPublications();

	ServerWorkflowPublication GetWorkflowPublicationByVersionOrNull( Guid version );

	void InsertOrReplaceWorkflowHeader( SharedDesignerWorkflowHeader sharedWorkflowHeader );

	void DeleteWorkflowHeader( Guid versionIdentifier );

	void InsertOrReplaceWorkflowPublication( ServerWorkflowPublication workflowPublication );

	/// <summary>
	/// The serialized workflow and the connector tasks are saved separately for the same workflow
	/// version id, so each must be written on its own.
	/// </summary>
	System.Threading.Tasks.ValueTask SaveSerializedWorkflowData( Guid workflowVersionId, string serializedWorkflow );

	System.Threading.Tasks.ValueTask SaveSerializedConnectorTasks( Guid workflowVersionId, string serializedConnectorTasks );

	/// <summary>
	/// Asynchronous, returning a ValueTask of string; it reads back what SaveSerializedWorkflowData
	/// stored for the same version id.
	/// </summary>
	System.Threading.Tasks.ValueTask<string> GetSerializedWorkflowDataOrNull( Guid workflowVersionId );

	System.Threading.Tasks.ValueTask<string> GetSerializedConnectorTasksOrNull( Guid workflowVersionId );
}
