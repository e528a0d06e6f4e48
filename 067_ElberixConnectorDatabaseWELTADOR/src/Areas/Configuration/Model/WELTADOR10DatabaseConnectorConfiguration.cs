using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.AspNetCore.DataProtection;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;

namespace Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;

public class WELTADOR10DatabaseConnectorConfiguration : CoreConnectorConfigurationBase
{
    /// <summary>
    /// Hidden from the user and fixed to the same string that PopulateFromLegacyConfiguration
    /// requires as serverType.
    /// </summary>
    [UserConfigurable("C19A1BD1-60D5-4990-8822-E90347DD57C5", order: 0, "Database Type", false)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Hidden)]
    [DefaultValue("WELTADORApplications10")]
    public string ServerType { get; set; } = "WELTADORApplications10";

    public override string Species => "weltador10db";

    [UserConfigurable("29D98C83-F17E-427C-AAA8-F3A57DCA00C4", order: 1, "Server", true)]
    public string Instance { get; set; } = string.Empty;

    /// <summary>
    /// The validator, the credential test and the stored-form mapping all read this
    /// case-insensitively, so "yes" also counts as enabled, while null or whitespace counts as
    /// disabled.
    /// </summary>
    [UserConfigurable("F28332EB-DFAD-4ADC-839C-F598BABE7C0A", order: 2, "Use OpenID Login", true)]
    [AllowedValue("Yes")] // Can not be used together with Run as Flow user
    [AllowedValue("No")]
    [DefaultValue("No")]
    public string UseOpenIdLogin { get; set; } = "No";

    [UserConfigurable("4B1B6A51-D003-4FEB-8222-08BE38FBB83B", order: 3, "Global User ID", true)]
    public string Username { get; set; } = string.Empty;

    [UserConfigurable("D66564E6-45B6-4FB9-A62D-D0F655EC6BBF", order: 4, "Global Password", true)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
    [PasswordPropertyText]
    public string Password { get; set; } = string.Empty;

    [UserConfigurable("F7C5270C-49EF-4E78-A762-AE1F737D3B7D", order: 5, "Run as Flow user", true)]
    [AllowedValue("Yes")] // Can not be used together with UseOpenIdLogin
    [AllowedValue("No")]
    [DefaultValue("No")]
    public string RunAsFlowUser { get; set; } = "No";

    [UserConfigurable("E9DE6421-3A10-40C4-A543-5C5FF27DAE68", order: 6, "Initialization command", true)]
    public string InitializationCommand { get; set; } = string.Empty;

    [UserConfigurable("E429B271-1429-40A8-91E0-BB88CC8FE571", order: 7, "Cleanup command", true)]
    public string CleanupCommand { get; set; } = string.Empty;

    [UserConfigurable("881E815B-68B3-4AE6-B801-EE7360CB57F4", order: 8, "Command timeout", true)]
    public int CommandTimeout { get; set; } = 90;

    [UserConfigurable("6E83713A-815E-4101-AC3F-C6C92194AA02", order: 9, "Connection timeout", true)]
    public int ConnectionTimeout { get; set; } = 90;

    /// <summary>
    /// True only while no global user id is set: Username "" gives true and "svc" gives false.
    /// OverrideUsername writes the same property, so an override with a non-empty name turns this
    /// false.
    /// </summary>
    public override bool RequiresAuthentication => string.IsNullOrEmpty(Username);

    public override void OverrideUsername(string overrideUsername)
    {
        Username = overrideUsername;
    }

    public override void OverridePassword(string overridePassword)
    {
        Password = overridePassword;
    }

    /// <summary>
    /// Returns false, leaving this object unchanged, unless serverType is exactly
    /// "WELTADORApplications10" (case-sensitive).
    /// </summary>
    protected override bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> config)
    {
        // Dictionary lookups are case-sensitive unless the dictionary was built with another
        // comparer, so a dictionary keyed "ServerType" makes this return false.
        if (!config.ContainsKey("serverType"))
        {
            return false;
        }

        if (config["serverType"] != "WELTADORApplications10")
        {
            return false;
        }

        // From here each listed property is overwritten rather than merged: a missing key gives ""
        // or "No", not the value the object already held.
        Name = name;
        // A fresh Guid on every call, so importing the same legacy entry twice yields two
        // different ids.
        Id = Guid.NewGuid();
        Instance = config.ContainsKey("instance") ? config["instance"] : "";
        // bool.TryParse accepts "true" in any letter case, so "True" gives "Yes", while "1", "yes"
        // or an unparsable value give "No".
        UseOpenIdLogin = config.ContainsKey("useOpenIdLogin")
            ? bool.TryParse(config["useOpenIdLogin"], out var useOpenIdLogin) && useOpenIdLogin
                ? "Yes"
                : "No"
            : "No";
        Username = config.ContainsKey("userName") ? config["userName"] : "";
        Password = config.ContainsKey("password") ? config["password"] : "";
        // Same conversion as UseOpenIdLogin, so both switches can end up "Yes" here; the validator
        // reports that combination as an error.
        RunAsFlowUser = config.ContainsKey("runAsFlowUser")
            ? bool.TryParse(config["runAsFlowUser"], out var runAsFlowUser) && runAsFlowUser
                ? "Yes"
                : "No"
            : "No";
        InitializationCommand = config.ContainsKey("initializationCommand") ? config["initializationCommand"] : "";
        CleanupCommand = config.ContainsKey("cleanupCommand") ? config["cleanupCommand"] : "";
        // int.TryParse falls back to 0, so "abc" and a missing key both give 0, while "120" gives
        // 120.
        CommandTimeout = config.ContainsKey("commandTimeout")
            ? int.TryParse(config["commandTimeout"], out var commandTimeout) ? commandTimeout : 0
            : 0;
        Description = "From legacy configuration";
        return true;
    }
}

public class WELTADOR10DatabaseConnectorConfigurationDb : ConnectorConfigurationBase<WELTADOR10DatabaseConnectorConfiguration>
{
    public string Instance { get; set; } = string.Empty;
    public bool UseOpenIdLogin { get; set; }

    public string Username { get; set; } = string.Empty;

    /// <summary>
    /// The only property marked [Encrypted]. Both mapping methods below copy it with a plain
    /// assignment and do not use the protector themselves.
    /// </summary>
    [Encrypted]
    public string Password { get; set; } = string.Empty;

    public bool RunAsFlowUser { get; set; }

    public string InitializationCommand { get; set; } = string.Empty;

    public string CleanupCommand { get; set; } = string.Empty;

    public int CommandTimeout { get; set; } = 60000;

    public int ConnectionTimeout { get; set; } = 60000;

    public override WELTADOR10DatabaseConnectorConfiguration ToDomain(IDataProtector protector)
    {
        // The base call creates the domain object and fills the shared fields, so the specific
        // properties can only be assigned after it.
        var domainConfiguration = base.ToDomain(protector);

        domainConfiguration.Instance = Instance;
        // true becomes "Yes" and false becomes "No"; there is no third state.
        domainConfiguration.UseOpenIdLogin = UseOpenIdLogin ? "Yes" : "No";
        domainConfiguration.Username = Username;
        domainConfiguration.Password = Password;
        domainConfiguration.RunAsFlowUser = RunAsFlowUser ? "Yes" : "No";
        domainConfiguration.InitializationCommand = InitializationCommand;
        domainConfiguration.CleanupCommand = CleanupCommand;
        domainConfiguration.CommandTimeout = CommandTimeout;
        domainConfiguration.ConnectionTimeout = ConnectionTimeout;

        return domainConfiguration;
    }

    public override void PopulateFromDomainObject(WELTADOR10DatabaseConnectorConfiguration domainObject, IDataProtector dataProtector)
    {
        base.PopulateFromDomainObject(domainObject, dataProtector);

        Instance = domainObject.Instance;
        // Only a case-insensitive "Yes" maps to true; null, whitespace, "No" or any other text
        // maps to false.
        UseOpenIdLogin = !string.IsNullOrWhiteSpace(domainObject.UseOpenIdLogin) && domainObject.UseOpenIdLogin.Equals("Yes", StringComparison.InvariantCultureIgnoreCase);
        Password = domainObject.Password;
        Username = domainObject.Username;
        RunAsFlowUser = !string.IsNullOrWhiteSpace(domainObject.RunAsFlowUser) && domainObject.RunAsFlowUser.Equals("Yes", StringComparison.InvariantCultureIgnoreCase);
        InitializationCommand = domainObject.InitializationCommand;
        CleanupCommand = domainObject.CleanupCommand;
        CommandTimeout = domainObject.CommandTimeout;
        ConnectionTimeout = domainObject.ConnectionTimeout;
    }
}
