/*
 * Holds the user-editable Db2 communication settings shown as a sub-section of the connector
 * configuration: two command texts, two timeouts, a pooling flag kept as the string Yes or No, and
 * a connection-string override. Its species is db2, and it reports that it needs no authentication
 * of its own.
 */
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using System.ComponentModel;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Model;

public class AdvancedConfiguration : ConnectorConfigurationBase
{
    public override string Species => "db2";

    public override bool RequiresAuthentication => false;

    [DisplayName("Initialization Command")]
    [UserConfigurable("DA6E4EC0-5556-4857-B2B6-C6966AF7A0CE", 1, "Initialization Command", true)]
    public string InitializationCommand { get; set; } = string.Empty;

    [DisplayName("Cleanup Command")]
    [UserConfigurable("952E0482-4911-4642-9317-1BFFC6A839B8", 2, "Cleanup Command", true)]
    public string CleanupCommand { get; set; } = string.Empty;

    [DisplayName("Command Timeout")]
    [UserConfigurable("02455AEC-55C9-400B-87F8-AECB4D8A4813", 3, "Command Timeout", true)]
    [DefaultValue(90)]
    public int CommandTimeout { get; set; } = 90;

    [DisplayName("Connection Timeout")]
    [UserConfigurable("1E28A41D-1CD7-42E4-B2B8-320F8578C2B6", 5, "Connection Timeout", true)]
    [DefaultValue(90)]
    public int ConnectionTimeout { get; set; } = 90;

    [DisplayName("Connection Pooling")]
    [UserConfigurable("30E7C410-E45E-401A-9954-4C00A6F12A8B", 6, "Connection Pooling", true)]
    [AllowedValue("Yes")]
    [AllowedValue("No")]
    public string ConnectionPooling { get; set; } = "No";

    [DisplayName("Override Connection String")]
    [UserConfigurable("93315DCE-54FC-47C1-B99B-F2D56F0A6B5E", 7, "Override Connection String", true)]
    public string OverrideConnectionString { get; set; } = string.Empty;

    /// <summary>
    /// Only the exact string "Yes" reads as true, so "yes", "No" or any other text reads as false.
    /// Setting the flag always writes back one of the two allowed values.
    /// </summary>
    public bool ConnectionPoolingAsBool { get => ConnectionPooling == "Yes"; set => ConnectionPooling = value ? "Yes" : "No"; }
    
    /// <summary>
    /// Returns true without reading the name or the dictionary. The parent configuration's legacy
    /// import writes these fields through its pass-through properties.
    /// </summary>
    protected override bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> configDictionary)
    {
        return true;
    }
}
