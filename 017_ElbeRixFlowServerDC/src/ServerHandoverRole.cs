/*
 * Links one role name to a handover identity, with an integer Id as its own key. All three values
 * are plain settable properties.
 */
using System;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerHandoverRole
    {
        #region Constructors

        public ServerHandoverRole()
        {
        }
        #endregion Constructors

        #region Public Properties

        public int Id { get; set; }

        public Guid HandoverIdentity { get; set; }

        public string Role { get; set; }

        #endregion Public Properties
    }
}
