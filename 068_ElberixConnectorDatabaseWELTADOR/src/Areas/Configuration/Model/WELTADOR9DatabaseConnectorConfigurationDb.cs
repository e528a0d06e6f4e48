using System;
using Microsoft.AspNetCore.DataProtection;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;

#pragma warning disable CS1591
namespace Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model
{
    /// <summary>
    /// Stored form of the WELTADOR9 settings. Password carries the Encrypted attribute, and
    /// RunAsFlowUser is a bool instead of "Yes"/"No".
    /// </summary>
    public class WELTADOR9DatabaseConnectorConfigurationDb : ConnectorConfigurationBase<WELTADOR9DatabaseConnectorConfiguration>
    {
        public string Instance { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        /// <summary>
        /// Copied unchanged in both directions; this class does no encryption itself.
        /// </summary>
        [Encrypted]
        public string Password { get; set; } = string.Empty;
        public string InitializationCommand { get; set; } = string.Empty;
        public string CleanupCommand { get; set; } = string.Empty;
        /// <summary>
        /// These defaults reach the domain object only when a record is converted without stored
        /// values.
        /// </summary>
        public int CommandTimeout { get; set; } = 60000;
        public int ConnectionTimeout { get; set; } = 60000;
        public bool RunAsFlowUser { get; set; }
        public override WELTADOR9DatabaseConnectorConfiguration ToDomain(IDataProtector protector)
        {
            var result = base.ToDomain(protector);

            result.Instance = Instance;
            result.Username = Username;
            result.Password = Password;
            // true maps to "Yes" and false to "No", so "yes" from the domain comes back as "Yes".
            result.RunAsFlowUser = RunAsFlowUser ? "Yes" : "No";
            result.InitializationCommand = InitializationCommand;
            result.CleanupCommand = CleanupCommand;
            result.CommandTimeout = CommandTimeout;
            result.ConnectionTimeout = ConnectionTimeout;

            return result;
        }
        public override void PopulateFromDomainObject(WELTADOR9DatabaseConnectorConfiguration domainObject, IDataProtector dataProtector)
        {
            base.PopulateFromDomainObject(domainObject, dataProtector);

            Instance = domainObject.Instance;
            Password = domainObject.Password;
            Username = domainObject.Username;
            // The match ignores case: "YES" or "yes" give true, while null, whitespace, "No" or
            // any other text give false.
            RunAsFlowUser = !string.IsNullOrWhiteSpace(domainObject.RunAsFlowUser) && domainObject.RunAsFlowUser.Equals("Yes", StringComparison.OrdinalIgnoreCase);
            InitializationCommand = domainObject.InitializationCommand;
            CleanupCommand = domainObject.CleanupCommand;
            CommandTimeout = domainObject.CommandTimeout;
            ConnectionTimeout = domainObject.ConnectionTimeout;
        }
    }
}
#pragma warning restore CS1591
