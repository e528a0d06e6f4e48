/*
 * Records the last user and the last activity time; the only constructor requires both.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedSittingInfo
    {
        public SharedSittingInfo(string lastUser, DateTime lastActive)
        {
            LastActive = lastActive;
            LastUser = lastUser;
        }

        public string LastUser { get; set; }

        public DateTime LastActive { get; set; }
    }
}
