/*
 * Carries portal link information as raw strings, including optional workflow and inbox
 * identifiers, tokens, operation input pairs and externals.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;

public record PortalInfoDto(
    string Type,
    string Sitting,
    string? Workflow,
    string? InboxId,
    string InboxSeed,
    string Server,
    Dictionary<string, string> OperationInputData,
    string Data,
    string AccessToken,
    string IdentityToken,
    string ProxyUrl,
    List<string>Externals);
