/*
 * Holds portal link information in typed form, with a prepare flag, a Guid sitting and optional
 * Guid workflow and inbox identifiers.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;

public record ProcessedPortalInfo(
    bool Prepare,
    Guid Sitting,
    Guid? WorkflowId,
    Guid? InboxId,
    string InboxTaskId,
    string ServerAddress,
    Dictionary<string, string> OperationInputData,
    string TableData,
    string AccessToken,
    string IdentityToken,
    string ProxyUrl,
    List<string> Externals);
