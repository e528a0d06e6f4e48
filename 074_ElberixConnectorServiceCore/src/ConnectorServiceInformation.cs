/*
 * Settable description of a connector service: its identity, display text, hosting addresses, CSS
 * files, feature switches and database options.
 */
using System.Reflection;

namespace Elberix.Connector.Service.Core;

public class ConnectorServiceInformation : IConnectorServiceInformation
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public string Species { get; set; }
    public string SpeciesFriendlyName { get; set; }
    /// <summary>
    /// Computed on each read from the entry assembly's version. It is null when that assembly or
    /// its version is unavailable, and it has no setter.
    /// </summary>
    public string Version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
    public string VersionSuffix { get; set; }
    public bool CanTestCredentials { get; set; }
    public bool MigrateExistingConfigurations { get; set; }
    public bool IsPrerelease { get; set; }
    public TimeSpan DefaultPollTimeout { get; set; }
    public HostingAddresses HostingAddresses { get; set; }
	public wwwroot wwwroot { get; set; }
	public bool? EnableHttpApi { get; set; }
	public bool EnableHttpPoll { get; set; }
	public bool? EnableApiControllers { get; set; }
	public string NavMenuTypeName { get; set; }
    public bool HasDatabaseManagement { get; set; }
    public string DatabaseBackupPath { get; set; }
}
