/*
 * Stores sessions and their sittings in two tables, DBSession and DBSitting, linked by SessionKey.
 * Every public method runs inside From or On, which open a connection from Store.Connect and
 * dispose it when the lambda returns. A sitting is only turned into a domain object together with
 * its owning session, so sittings whose session row is missing are dropped from results. A session
 * records which sitting is active through ActiveSittingKey, which TryBecomeActive sets and
 * ClearActiveSitting resets to Guid.Empty.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Session
{
    public class CrudSessionSource : ISessionSource, ITableDeclarant
    {
        public CrudSessionSource( ICrudStore store )
        {
            Store = store;
        }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<SessionRecord>();
            yield return this.Declare<SittingRecord>();
        }

        public ICrudStore Store { get; private set; }

        public ICrudStore Archive { get; private set; }
        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        public ServerSession GetSessionOrNull( Guid sessionKey )
        {
            // Reuses GetSession and turns an absent row into null.
            return From( (sessions, _) => GetSession( sessions, sessionKey ).Otherwise( () => null ) );
        }

        public List<ServerSession> GetSessions()
        {
            // Reads every session row and converts each one.
            return From( (sessions, _) => sessions.ConvertAll( session => session.ToDomain() ).ToList() );
        }

        public List<ServerSitting> GetSittingsByUser( string userName )
        {
            // Takes the single session for the login. If one exists, the result is all sittings
            // sharing its key; if none exists, the result is an empty list instead of null.
            return From( (sessions, sittings) => sessions
                .When( s => s.Login ).IsEqualTo( userName )
                .QuerySingle()
                .Select( session => session.ToDomain() )
                .Select( session => sittings.When( s => s.SessionKey ).IsEqualTo( session.SessionKey )
                    .ConvertAll( record => record.ToDomain( session, record ) ) )
                .Otherwise( () => new List<ServerSitting>() ) );
        }

        public void ClearActiveSitting( ServerSession session )
        {
            // Guid.Empty serves as the stored "no active sitting" value.
            On( ( sessions, _ ) =>
                sessions.When( s => s.SessionKey ).IsEqualTo( session.SessionKey )
                  .Set( s => s.ActiveSittingKey ).To( Guid.Empty )
                  .Execute() );
        }

        public void EndAll()
        {
            // Wipes both tables in one connection.
            On( ( sessions, sittings ) =>
            {
                sessions.DeleteAll();
                sittings.DeleteAll();
            } );
        }

        public void EndSession( ServerSession session )
        {
            // Sittings are deleted before their session, so no sitting is left pointing at a
            // removed session key.
            On( ( sessions, sittings ) =>
            {
                sittings.When( s => s.SessionKey ).IsEqualTo( session.SessionKey ).Delete();
                sessions.When( s => s.SessionKey ).IsEqualTo( session.SessionKey ).Delete();
            } );
        }

        public void EndSitting( ServerSitting sitting )
        {
            // Only the sitting row is removed, and the session's ActiveSittingKey is left
            // unchanged.
            On( ( _, sittings ) =>
                sittings.When( s => s.SittingKey ).IsEqualTo( sitting.SittingKey ).Delete() );
        }

        public ServerSession GetSessionOrNull( string userName )
        {
            // Unlike the Guid overload, this one relies on ConvertSingle for the no-match case.
            return From( (sessions, _) => sessions
                .When( s => s.Login ).IsEqualTo( userName )
                .ConvertSingle( session => session.ToDomain() ) );
        }

        public List<ServerSession> GetSessionsByUser( string userName )
        {
            return From( (sessions, _) => sessions
                .When( s => s.Login ).IsEqualTo( userName )
                .ConvertAll( session => session.ToDomain() ) );
        }

        public ServerSitting GetSittingOrNull( Guid sittingKey )
        {
            // Bind joins the found sitting with its session, so a sitting whose session row is
            // gone also yields null.
            return From( (sessions, sittings) => sittings
                .When( s => s.SittingKey ).IsEqualTo( sittingKey )
                .QuerySingle()
                .Bind( s => JoinWithSession( sessions, s ) )
                .Otherwise( () => null ) );
        }

        public ServerSitting GetSittingOrNull( Guid sessionKey, string deviceId )
        {
            return From( (sessions, sittings) =>
                GetSession( sessions, sessionKey )
                    .Bind( session => sittings
                        .When( s => s.DeviceId ).IsEqualTo( deviceId )
                        .And( s => s.SessionKey ).IsEqualTo( sessionKey )
                        .QuerySingle()
                        .Select( sitting => sitting.ToDomain( session, sitting ) ) )
                    .Otherwise( () => null ) );
        }

        public List<ServerSitting> GetSittings()
        {
            // Sessions are read on their own connection before the sittings query opens a second
            // one.
            List<ServerSession> sessions = GetSessions();
            // Sittings with no matching session are filtered out, so First below always finds one.
            return From( ( _, sittings ) => sittings
                .QueryAll()
                .Where( sitting => sessions.Any( s => s.SessionKey == sitting.SessionKey ) )
                .Select( sitting => sitting.ToDomain( sessions.First( s => s.SessionKey == sitting.SessionKey ), sitting ) )
                .ToList() );
        }

        public List<ServerSitting> GetSittingsByDeviceId( string deviceId )
        {
            // Choose keeps only sittings whose session could be joined.
            return From( (sessions, sittings) => sittings
                .When( s => s.DeviceId ).IsEqualTo( deviceId ).QueryAll()
                .Choose( s => JoinWithSession( sessions, s ) )
                .ToList() );
        }

        public void ReplaceDeviceToken( string oldToken, string newToken )
        {
            // Rewrites every sitting holding the old token, not just one.
            On( (_, sittings) => sittings
                .When( s => s.DeviceToken ).IsEqualTo( oldToken )
                .Set( s => s.DeviceToken ).To( newToken )
                .Execute() );
        }

        public void StoreSession( ServerSession session )
        {
            On( ( sessions, _ ) => sessions.Insert( SessionRecord.FromDomain( session ) ) );
        }

        public void StoreSitting( ServerSitting sitting )
        {
            On( ( _, sittings ) => sittings.Insert( SittingRecord.FromDomain( sitting ) ) );
        }

        public bool TryBecomeActive( Guid sessionKey, Guid sittingKey )
        {
            // Requires the sitting to belong to this session, so a key from another session
            // returns false without any write.
            if ( !From( (_, sittings) => sittings
                .When( s => s.SessionKey ).IsEqualTo( sessionKey )
                .And( s => s.SittingKey ).IsEqualTo( sittingKey )
                .QuerySingle().IsSome() ) )
            {
                return false;
            }

            // The update runs on a new connection, separate from the check above.
            On( ( sessions, _ ) => sessions
                .When( s => s.SessionKey ).IsEqualTo( sessionKey )
                .Set( s => s.ActiveSittingKey ).To( sittingKey )
                .Execute() );

            return true;
        }

        public void UpdateSittingDeviceToken( Guid sittingKey, string deviceToken )
        {
            On( ( _, sittings ) => sittings
                .When( s => s.SittingKey ).IsEqualTo( sittingKey )
                .Set( s => s.DeviceToken ).To( deviceToken )
                .Execute() );
        }

        public void UpdateSittingTimestamp( Guid sittingKey, DateTime timestamp )
        {
            On( ( _, sittings ) => sittings
                .When( s => s.SittingKey ).IsEqualTo( sittingKey )
                .Set( s => s.TimestampUtc ).To( timestamp )
                .Execute() );
        }

        /// <summary>
        /// Both table handles come from the same connection, which is disposed as soon as the query
        /// returns. Results must therefore be fully materialised, for example with ToList, inside
        /// the lambda.
        /// </summary>
        private T From<T>( Func<CrudTable<SessionRecord>, CrudTable<SittingRecord>, T> query )
        {
            using ( var connection = Store.Connect() )
            {
                return query(connection.Table<SessionRecord>(), connection.Table<SittingRecord>());
            }
        }

        private void On( Action<CrudTable<SessionRecord>, CrudTable<SittingRecord>> action )
        {
            using ( var connection = Store.Connect() )
            {
                action( connection.Table<SessionRecord>(), connection.Table<SittingRecord>() );
            }
        }

        /// <summary>
        /// Wraps an optional row as Maybe so callers can chain Select and Bind before choosing a
        /// fallback.
        /// </summary>
        private static Maybe<ServerSession> GetSession( CrudTable<SessionRecord> sessions, Guid sessionKey )
        {
            return sessions
                .When( s => s.SessionKey ).IsEqualTo( sessionKey )
                .QuerySingle()
                .Select( session => session.ToDomain() );
        }

        /// <summary>
        /// The sitting is converted only when its session exists; otherwise the result is empty.
        /// </summary>
        private static Maybe<ServerSitting> JoinWithSession( CrudTable<SessionRecord> sessions, SittingRecord sitting )
        {
            return GetSession( sessions, sitting.SessionKey )
                .Select( session => sitting.ToDomain( session, sitting ) );
        }
    }
}
