namespace Elberix.Connector.Service.Core.Areas.Metadata.Model;

/// <summary>
/// An operation switched on or off for one connector configuration.
/// </summary>
public class MetadataAvailability
{
    public Guid Id { get; set; }
    public Guid ConfigurationId { get; set; }
    public string OperationId { get; set; }
    public bool IsAvailable { get; set; }
}
