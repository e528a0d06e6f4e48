/*
 * Holds one directory user's login, account name, given name, surname, email address and extra
 * properties. The only constructor takes the principal name and stores it as FlowLogin, so every
 * instance starts with a login. All other members, including the Properties dictionary, stay null
 * until assigned.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Shared class.
    /// </summary>
    public class SharedActiveDirectoryUsers
    {
        private string _flowLogin;
        private string _accountName;
        private string _givenName;
        private string _surname;
        private string _emailAddress;
        private Dictionary<string, object> _properties;

        /// <summary>
        /// There is no parameterless constructor; a principal name must be supplied, though it may
        /// be null.
        /// </summary>
        public SharedActiveDirectoryUsers(string principalName)
        {
            FlowLogin = principalName;
        }

        public string FlowLogin { get { return _flowLogin; } set { _flowLogin = value; } }

        /// <summary>
        /// PreWindows2000logonName.
        /// </summary>
        public string AccountName { get { return _accountName; } set { _accountName = value; } }

        public string GivenName { get { return _givenName; } set { _givenName = value; } }

        public string Surname { get { return _surname; } set { _surname = value; } }

        public string EmailAddress { get { return _emailAddress; } set { _emailAddress = value; } }

        /// <summary>
        /// Stays null until assigned; callers must create the dictionary before adding entries.
        /// </summary>
        public Dictionary<string, object> Properties { get { return _properties; } set { _properties = value; } }
    }
}
