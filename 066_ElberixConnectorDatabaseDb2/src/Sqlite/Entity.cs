/*
 * Entity classes for the SQLite model. A settings row and a listener refer to each other one to
 * one, and each holds a list of tracking formats. Each tracking format points back to its settings
 * row. The navigation properties are virtual, which EF Core's lazy-loading proxies need in order
 * to fill them on first access.
 */
namespace Elberix.Connector.Database.Sqlite.Entity;

// The entities of the SQLite migrations' model (DbContext/Migrations/SqliteMigrations), as their
// snapshot names them.
public class DatabaseConnectorsSettingsProperty
{
    public int Id { get; set; }
    public string ConnectorInstanceId { get; set; }
    public virtual DatabaseListener Listener { get; set; }
    public virtual List<TrackingFormat> TrackingFormats { get; set; }
}

public class DatabaseListener
{
    public int Id { get; set; }
    public string ConnectorInstanceId { get; set; }
    public string ConnectorInstanceName { get; set; }
    public string ConnectorInstanceType { get; set; }
    public bool Disabled { get; set; }
    public virtual DatabaseConnectorsSettingsProperty Settings { get; set; }
    public virtual List<TrackingFormat> TrackingFormats { get; set; }
}

public class TrackingFormat
{
    public int Id { get; set; }
    public string FormatText { get; set; }
    public int FormatType { get; set; }
    public string Method { get; set; }
    public string Parameter { get; set; }
    public string ParameterValue { get; set; }
    /// <summary>
    /// Foreign key of the navigation below: by EF Core's naming convention, navigation name plus
    /// Id, it holds the key of that settings row.
    /// </summary>
    public int DatabaseConnectorsSettingsPropertyId { get; set; }
    public virtual DatabaseConnectorsSettingsProperty DatabaseConnectorsSettingsProperty { get; set; }
}
