/*
 * Holds one user's settings for a connector instance: login, username and password in both plain
 * and encrypted form. The parameterless constructor leaves every field null. The five-argument
 * constructor assigns them in order through the properties.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorUserSettings
    {
        private string _connectorInstance;
        private string _login;
        private string _username;
        private string _password;
        /// <summary>
        /// Nothing here derives this value from Password or keeps the two consistent; each is set
        /// separately.
        /// </summary>
        private string _passwordEncrypted;

        public SharedConnectorUserSettings()
        {
            
        }

        /// <summary>
        /// No argument is checked; nulls are stored as given.
        /// </summary>
        public SharedConnectorUserSettings(string connectorInstance, string login, string username, string password, string passwordEncrypted)
        {
            ConnectorInstance = connectorInstance;
            Login = login;
            Username = username;
            Password = password;
            PasswordEncrypted = passwordEncrypted;
        }

        public string ConnectorInstance { get { return _connectorInstance; } set { _connectorInstance = value; } }
        public string Login { get { return _login; } set { _login = value; } }

        public string Username { get { return _username; } set { _username = value; } }

        public string Password { get { return _password; } set { _password = value; } }

        public string PasswordEncrypted { get { return _passwordEncrypted; } set { _passwordEncrypted = value; } }
    }
}
