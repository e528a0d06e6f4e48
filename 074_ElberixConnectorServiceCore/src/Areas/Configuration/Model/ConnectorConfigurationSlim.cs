namespace Elberix.Connector.Service.Core.Areas.Configuration.Model;

/// <summary>A configuration's identity only, for lists and events.</summary>
public class ConnectorConfigurationSlim
{
    public Guid Id { get; set; }

    public string Name { get; set; }

    public string Tags { get; set; }
}
