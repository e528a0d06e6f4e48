/*
 * Describes a Db2 connection target: host, port, database, credentials and a nested
 * AdvancedConfiguration holding the communication settings. The flat properties read and write
 * straight through to that nested object, so both views share one state and Advanced must not be
 * null when they are used. Username and password can be replaced in place through the override
 * methods. A legacy key-value dictionary is imported only when its serverType is Db2.
 */
using System.ComponentModel.DataAnnotations;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using System.ComponentModel;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Model;

public class Db2DatabaseConnectorConfiguration : CoreConnectorConfigurationBase
{
    public override string Species => "db2";
    /// <summary>
    /// Authentication is reported as required only while no username is set: null, empty or
    /// all-space values give true, and "admin" gives false.
    /// </summary>
    public override bool RequiresAuthentication => string.IsNullOrWhiteSpace(Username);

    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Hidden)]
    [DefaultValue("Db2")]
    public string ServerType { get; set; } = "Db2";

    [UserConfigurable("B942A3AC-FE06-40FE-AFFF-38B66795B387", 1)]
    [Required(ErrorMessage = "Hostname must be provided (even if overriden by \"Override Connection String\")")]
    public string? HostName { get; set; }

    /// <summary>
    /// Defaults to 50000; the legacy import does not change it.
    /// </summary>
    [UserConfigurable("C663308E-BE94-4BAC-8714-DED924AC02B0", 2)]
    public int Port { get; set; } = 50000;

    [UserConfigurable("E11A02B2-B50F-4C25-9AC3-1B9DDD78EE91", 3)]
    public string? DatabaseName { get; set; }

    [UserConfigurable("67AEFE08-6804-45FC-8F50-1FB844D9B79C", 4, null, true)]
    public string? Username { get; set; }

    [UserConfigurable("4F6C36EE-CE27-474E-9BB7-1CA2BA41892D", 5, null, true)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
    public string? Password { get; set; }

    [UserConfigurable("B908845D-3B78-476C-AB8C-EA25BBD89876", 9, "Communication settings")]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.SubSection)]
    [DisplayName("Communication settings")]
    public AdvancedConfiguration Advanced { get; set; } = new();

    // Mouth-fulls to keep a somewhat similar data structure to the old DB Connector configuration. Maintaining a separate data model in the configuration DB would be tough and it would also
    // require lots of data conversion. This scheme is not great but it works.
    public string InitializationCommand { get => Advanced.InitializationCommand; set => Advanced.InitializationCommand = value; }
    public string CleanupCommand { get => Advanced.CleanupCommand; set => Advanced.CleanupCommand = value; }
    public int CommandTimeout { get => Advanced.CommandTimeout; set => Advanced.CommandTimeout = value; }
    public int ConnectionTimeout { get => Advanced.ConnectionTimeout; set => Advanced.ConnectionTimeout = value; }
    public string ConnectionPooling { get => Advanced.ConnectionPooling; set => Advanced.ConnectionPooling = value; }
    /// <summary>
    /// Mirrors AdvancedConfiguration.ConnectionPoolingAsBool, and the comparison is case-sensitive,
    /// so a stored "yes" reads as false.
    /// </summary>
    public bool ConnectionPoolingAsBool { get => Advanced.ConnectionPooling == "Yes"; set => Advanced.ConnectionPooling = value ? "Yes" : "No"; }
    public string OverrideConnectionString { get => Advanced.OverrideConnectionString; set => Advanced.OverrideConnectionString = value; }

    /// <summary>
    /// Both overrides replace the credentials on this instance in place, and the previous values
    /// are not kept.
    /// </summary>
    public override void OverrideUsername(string overrideUsername) => Username = overrideUsername;
    public override void OverridePassword(string overridePassword) => Password = overridePassword;

    protected override bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> configDictionary)
    {
        // Returns false when the dictionary has no serverType or has any value other than exactly
        // "Db2", so "db2" is rejected. Nothing on this object is changed in either case.
        if (!configDictionary.ContainsKey("serverType"))
        {
            return false;
        }

        if (configDictionary["serverType"] != "Db2")
        {
            return false;
        }

        Name = name;
        // A fresh Id is generated on each import, so importing the same legacy entry twice yields
        // two different Ids.
        Id = Guid.NewGuid();

        // Missing credential keys become empty strings rather than null. Host name and database
        // name are not read from the dictionary and keep their current values.
        Username = configDictionary.ContainsKey("userName") ? configDictionary["userName"] : "";
        Password = configDictionary.ContainsKey("password") ? configDictionary["password"] : "";

        InitializationCommand = configDictionary.ContainsKey("initializationCommand") ? configDictionary["initializationCommand"] : "";
        CleanupCommand = configDictionary.ContainsKey("cleanupCommand") ? configDictionary["cleanupCommand"] : "";
        // Missing or unparsable timeouts become 0 rather than the default 90: "120" gives 120,
        // while "abc" or an absent key gives 0.
        CommandTimeout = configDictionary.ContainsKey("commandTimeout") ? (int.TryParse(configDictionary["commandTimeout"], out var temp) ? temp : 0) : 0;
        ConnectionTimeout = configDictionary.ContainsKey("connectionTimeout") ? (int.TryParse(configDictionary["connectionTimeout"], out var connectionTemp) ? connectionTemp : 0) : 0;
        
        Description = $"From legacy configuration";

        return true;
    }
}
