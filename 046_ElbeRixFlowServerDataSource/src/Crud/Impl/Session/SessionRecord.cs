/*
 * Maps a ServerSession to and from one DBSession row. Login is indexed for the by-user lookups,
 * and ActiveSittingKey holds Guid.Empty when no sitting is active.
 */
using System;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Session
{
    [Table( "DBSession" )]
    public class SessionRecord
    {
        [PrimaryKey]
        public Guid SessionKey { get; set; }

        [Indexed]
        public string Login { get; set; }

        public Guid ActiveSittingKey { get; set; }


        public static SessionRecord FromDomain( ServerSession session )
        {
            return new SessionRecord
            {
                SessionKey = session.SessionKey,
                Login = session.Login,
                ActiveSittingKey = session.ActiveSittingKey
            };
        }

        public ServerSession ToDomain()
        {
            // ServerSession.Create takes the login first, which is a different order from the
            // columns.
            return ServerSession.Create( Login, SessionKey, ActiveSittingKey );
        }
    }
}
