/*
 * Declares storage for server help requests: creating, listing, saving, deleting and looking up by
 * handover id, plus bulk removal by login.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IHelpRequestSource
{
	string RequestHelp( ServerHelpRequest request );

	List<ServerHelpRequest> GetHelpRequests();

	/// <summary>
	/// The nullable bool allows three outcomes, true, false and null, so callers must handle null
	/// separately.
	/// </summary>
	bool? SaveHelpRequest( ServerHelpRequest helpRequest );

	bool? DeleteHelpRequest( ServerHelpRequest helpRequest, bool byUser );

	bool? DeleteHelpRequestOnSessionClose( ServerHelpRequest helpRequest );

	Dictionary<Guid, SharedHelpRequestUpdatedProperties> GetExecutionHelpRequestUpdatedProperties( IEnumerable<Guid> ids );

	ServerHelpRequest GetHelpRequest( Guid handoverId );

	void DeleteHelpRequestsForSitting( string login );
}
