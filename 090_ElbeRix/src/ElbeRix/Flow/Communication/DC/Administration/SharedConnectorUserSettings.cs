/*
 * Holds one user's login details for one connector instance. The parameterless constructor leaves
 * every member null; the five-argument one copies its arguments in order, and since all five are
 * strings, swapping two still compiles, so callers must keep the order.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorUserSettings
    {
        public SharedConnectorUserSettings()
        {
        }

        public SharedConnectorUserSettings(string connectorInstance, string login, string username, string password, string passwordEncrypted)
        {
            ConnectorInstance = connectorInstance;
            Login = login;
            Username = username;
            Password = password;
            PasswordEncrypted = passwordEncrypted;
        }

        public string ConnectorInstance { get; set;}
        public string Login { get; set;}
        public string Username { get; set;}
        public string Password { get; set;}
        public string PasswordEncrypted { get; set;}
    }
}
