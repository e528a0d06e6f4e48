/*
 * Records one logged-in session: the user, a session key and the login time.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConcurrentSession
    {
        public String LoggedUser { get; set; }
        public Guid SessionKey { get; set; }
        public DateTime LoginTimestamp { get; set; }
    }
}
