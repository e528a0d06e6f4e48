/*
 * Holds the user-facing settings of a WELTADOR9 database connector and can fill itself from a
 * legacy key/value configuration. Each settable field carries a key, an order number, a label and
 * a flag through UserConfigurable, plus data-type, allowed-value and default attributes where
 * needed. The overrides let the base class replace the global user and password, ask whether
 * authentication is needed, and convert legacy entries. WELTADOR9DatabaseConnectorConfigurationDb
 * maps these fields one to one, except RunAsFlowUser, which it keeps as a bool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using Elberix.Connector.Shared.Misc.Model;

#pragma warning disable CS1591
namespace Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model
{
    /// <summary>
    /// Settings for an WELTADOR9 database connector. The attribute keys and order numbers identify and
    /// sort the fields shown to the user.
    /// </summary>
    public class WELTADOR9DatabaseConnectorConfiguration : CoreConnectorConfigurationBase
    {
        /// <summary>
        /// Hidden field that is fixed to "WELTADORApplications", the same value the legacy import
        /// requires.
        /// </summary>
        [UserConfigurable("C19A1BD1-60D5-4990-8822-E90347DD57C5", 0, "Database Type", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Hidden)]
        [DefaultValue("WELTADORApplications")]
        public string ServerType { get; set; } = "WELTADORApplications";

        /// <summary>
        /// Fixed identifier returned for every instance, whatever the settings.
        /// </summary>
        public override string Species
        {
            get
            {
                return "weltador9db";
            }
        }

        [UserConfigurable("29D98C83-F17E-427C-AAA8-F3A57DCA00C4", 1, "Server", true)]
        public string Instance { get; set; } = string.Empty;

        [UserConfigurable("4B1B6A51-D003-4FEB-8222-08BE38FBB83B", 3, "Global User ID", true)]
        public string Username { get; set; } = string.Empty;

        [UserConfigurable("D66564E6-45B6-4FB9-A62D-D0F655EC6BBF", 4, "Global Password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        [PasswordPropertyText]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Kept as the text "Yes" or "No"; the stored form and the validation service compare it to
        /// "Yes" ignoring case, so any other text counts as no.
        /// </summary>
        [UserConfigurable("F7C5270C-49EF-4E78-A762-AE1F737D3B7D", 5, "Run as Flow user", true)]
        [AllowedValue("Yes")]
        [AllowedValue("No")]
        [DefaultValue("No")]
        public string RunAsFlowUser { get; set; } = "No";

        [UserConfigurable("E9DE6421-3A10-40C4-A543-5C5FF27DAE68", 6, "Initialization command", true)]
        public string InitializationCommand { get; set; } = string.Empty;

        [UserConfigurable("E429B271-1429-40A8-91E0-BB88CC8FE571", 7, "Cleanup command", true)]
        public string CleanupCommand { get; set; } = string.Empty;

        /// <summary>
        /// Both timeouts default to 90 here, but a stored record created without values carries
        /// 60000, which replaces these on conversion.
        /// </summary>
        [UserConfigurable("881E815B-68B3-4AE6-B801-EE7360CB57F4", 8, "Command timeout", true)]
        public int CommandTimeout { get; set; } = 90;

        [UserConfigurable("6E83713A-815E-4101-AC3F-C6C92194AA02", 9, "Connection timeout", true)]
        public int ConnectionTimeout { get; set; } = 90;
        /// <summary>
        /// True exactly when Username is null or empty, that is, when no global user ID has been
        /// entered.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get { return string.IsNullOrEmpty(Username); }
        }
        /// <summary>
        /// Both overrides store the value as given, with no checks, so null or empty is kept as is.
        /// </summary>
        public override void OverrideUsername(string overrideUsername)
        {
            Username = overrideUsername;
        }
        public override void OverridePassword(string overridePassword)
        {
            Password = overridePassword;
        }
        /// <summary>
        /// Returns false, leaving this object untouched, unless serverType is exactly
        /// "WELTADORApplications". A match gets a new random Id.
        /// </summary>
        protected override bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> config)
        {
            if (!config.ContainsKey("serverType"))
            {
                return false;
            }
            if (config["serverType"] != "WELTADORApplications")
            {
                return false;
            }
            base.Name = name;
            base.Id = Guid.NewGuid();
            // Absent keys become empty strings rather than null, which matches the property
            // defaults.
            Instance = config.ContainsKey("instance") ? config["instance"] : "";
            Username = config.ContainsKey("userName") ? config["userName"] : "";
            Password = config.ContainsKey("password") ? config["password"] : "";
            if (config.ContainsKey("runAsFlowUser"))
            {
                // bool.TryParse accepts "true" and "false" in any case, so "True" gives "Yes",
                // while "1", "yes" or "false" all give "No".
                bool parseResult, resultValue;
                parseResult = bool.TryParse(config["runAsFlowUser"], out resultValue);
                RunAsFlowUser = parseResult && resultValue ? "Yes" : "No";
            }
            else
            {
                RunAsFlowUser = "No";
            }
            InitializationCommand = config.ContainsKey("initializationCommand") ? config["initializationCommand"] : "";
            CleanupCommand = config.ContainsKey("cleanupCommand") ? config["cleanupCommand"] : "";
            // A missing or non-numeric commandTimeout yields 0 rather than the property default of
            // 90; for example, "30" gives 30 and "abc" gives 0. ConnectionTimeout is not read and
            // keeps its current value.
            if (config.ContainsKey("commandTimeout"))
            {
                bool parseResult; int resultValue;
                parseResult = int.TryParse(config["commandTimeout"], out resultValue);
                CommandTimeout = parseResult ? resultValue : 0;
            }
            else
            {
                CommandTimeout = 0;
            }
            Description = "From legacy configuration";
            return true;
        }

    }
}
#pragma warning restore CS1591
