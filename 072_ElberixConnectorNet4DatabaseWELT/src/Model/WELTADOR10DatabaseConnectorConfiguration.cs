/*
 * Defaults for a new configuration: the on/off options are the strings "Yes" and "No" rather than
 * bools, text fields start empty rather than null, and both timeouts start at 90.
 */
using Elberix.Connector.Database.Shared;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Model
{
    /// <summary>
    /// A WELTADOR 10 instance configuration as the service (067) keeps it and hands it to the runtime.
    /// </summary>
    public class WELTADOR10DatabaseConnectorConfiguration : DatabaseConnectorConfiguration
    {
        public override string ServerType { get; set; } = "WELTADORApplications10";

        public override DatabaseLanguage DatabaseLanguage => DatabaseLanguage.WELTADOR10;

        public string Instance { get; set; } = string.Empty;

        /// <summary>
        /// Only the exact string "Yes" sends the request's access token with a connection; any
        /// other value leaves it out.
        /// </summary>
        public string UseOpenIdLogin { get; set; } = "No";

        public string Username { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// As with UseOpenIdLogin, only "Yes" makes a connection carry the request's flow user id
        /// as the one to run as.
        /// </summary>
        public string RunAsFlowUser { get; set; } = "No";

        public override string InitializationCommand { get; set; } = string.Empty;

        public override string CleanupCommand { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 90;

        /// <summary>
        /// Passed to the connection when it is made, separately from CommandTimeout.
        /// </summary>
        public int ConnectionTimeout { get; set; } = 90;
    }
}
