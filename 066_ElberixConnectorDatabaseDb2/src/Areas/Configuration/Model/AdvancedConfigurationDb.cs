using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Model;

public class AdvancedConfigurationDb
{
    [Key]
    public Guid Id { get; set; }

    public Guid?  ParentId { get; set; }

    [Key]
    public DateTime TST { get; set; }

    [ForeignKey("ParentId, TST")]
    public virtual Db2DatabaseConnectorConfigurationDb? Parent  { get; set; }
    
    [MaxLength(500)]
    public string InitializationCommand { get; set; } = string.Empty;

    [MaxLength(500)]
    public string CleanupCommand { get; set; } = string.Empty;

    public int CommandTimeout { get; set; } = 90;

    public int ConnectionTimeout { get; set; } = 90;

    [MaxLength(20)]
    public string ConnectionPooling { get; set; } = "No";

    /// <summary>
    /// Only this column carries the Encrypted attribute; the other settings are stored as plain
    /// columns.
    /// </summary>
    [Encrypted]
    public string OverrideConnectionString { get; set; } = string.Empty;

    /// <summary>
    /// Copies the six settings and Id into a new domain object; ParentId and TST are not carried
    /// across.
    /// </summary>
    public AdvancedConfiguration ToDomain()
    {
        return new AdvancedConfiguration
        {
            InitializationCommand = InitializationCommand,
            CleanupCommand = CleanupCommand,
            CommandTimeout = CommandTimeout,
            ConnectionTimeout = ConnectionTimeout,
            ConnectionPooling = ConnectionPooling,
            OverrideConnectionString = OverrideConnectionString,
            Id = Id
        };
    }

    /// <summary>
    /// Builds an entity from the domain settings and attaches the given parent as the navigation,
    /// while ParentId is taken from the domain object. TST is not assigned here and keeps its
    /// default value.
    /// </summary>
    public static AdvancedConfigurationDb FromDomain(AdvancedConfiguration domainObject, Db2DatabaseConnectorConfigurationDb parent)
    {
        return new AdvancedConfigurationDb
        {
            InitializationCommand = domainObject.InitializationCommand,
            CleanupCommand = domainObject.CleanupCommand,
            CommandTimeout = domainObject.CommandTimeout,
            ConnectionTimeout = domainObject.ConnectionTimeout,
            ConnectionPooling = domainObject.ConnectionPooling,
            OverrideConnectionString = domainObject.OverrideConnectionString,
            Parent = parent,
            Id = domainObject.Id,
            ParentId = domainObject.ParentId, 
        };
    }
}
