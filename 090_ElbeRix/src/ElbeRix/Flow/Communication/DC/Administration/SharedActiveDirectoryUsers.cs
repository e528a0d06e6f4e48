/*
 * Carries one directory user's names, email address and an open property bag; the constructor sets
 * only FlowLogin, so every other member starts null until assigned.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedActiveDirectoryUsers
    {
        public string FlowLogin { get; set; }

        public string AccountName { get; set; }

        public string GivenName { get; set; }

        public string Surname { get; set; }

        public string EmailAddress { get; set; }

        public Dictionary<string, object> Properties { get; set; }

        public SharedActiveDirectoryUsers(string principalName)
        {
            FlowLogin = principalName;
        }
    }
}
