/*
 * Declares storage for server sessions and sittings. A sitting is found either by its own key or
 * by a session key plus a device id. Besides storing and querying by user or device, the contract
 * updates sitting device tokens and timestamps, tracks which sitting is active, and ends sittings,
 * sessions or all of them at once.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface ISessionSource
{
	void StoreSession( ServerSession session );

	void StoreSitting( ServerSitting sitting );

	List<ServerSession> GetSessions();

	List<ServerSitting> GetSittings();

	ServerSession GetSessionOrNull( string userName );

	ServerSession GetSessionOrNull( Guid sessionKey );

	ServerSitting GetSittingOrNull( Guid sittingKey );

	ServerSitting GetSittingOrNull( Guid sessionKey, string deviceId );

	List<ServerSession> GetSessionsByUser( string userName );

	List<ServerSitting> GetSittingsByUser( string userName );

	List<ServerSitting> GetSittingsByDeviceId( string deviceId );

	void UpdateSittingDeviceToken( Guid sittingKey, string deviceToken );

	void UpdateSittingTimestamp( Guid sittingKey, DateTime timestamp );

	void ReplaceDeviceToken( string oldToken, string newToken );

	/// <summary>
	/// Returns a bool, so becoming active can fail and callers must check the result.
	/// </summary>
	bool TryBecomeActive( Guid sessionKey, Guid sittingKey );

	void ClearActiveSitting( ServerSession session );

	void EndSitting( ServerSitting sitting );

	void EndSession( ServerSession session );

	void EndAll();
}
