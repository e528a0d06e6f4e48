/*
 * Light configuration record carried by the configuration events; DisplayName is Name alone for
 * blank Tags, otherwise for example "Orders (edi)".
 */
namespace Elberix.Connector.Service.Core.Areas.Configuration.Model;

public record ConnectorConfigurationSlim()
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required string Tags { get; init; }
    public string DisplayName => string.IsNullOrWhiteSpace(Tags) ? Name : $"{Name} ({Tags})";
};
