/*
 * Holds a domain, user name and password as one serializable value.
 */
using System;

namespace ElbeRix.Common
{
    [Serializable]
    public class Credential
    {
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
