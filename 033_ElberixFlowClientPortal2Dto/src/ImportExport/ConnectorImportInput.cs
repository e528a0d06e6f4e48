/*
 * Carries a connector import request with a required source name and an optional target name.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ConnectorImportInput
{
    public string? TargetName { get; set; }
    public required string SourceName { get; set; }
}
