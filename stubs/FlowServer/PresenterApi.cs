// Stand-in for the Flow server (part of stubs/FlowServer): the calls of the client presenters (006).
using System.Collections.Concurrent;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using Newtonsoft.Json.Linq;

/// <summary>
/// The calls the client presenters (006) make that the other parts of the stand-in do not serve.
/// </summary>
public partial class FlowServerState
{
    /// <summary>
    /// Who took which handed-over execution (handover id → login).
    /// </summary>
    private readonly ConcurrentDictionary<Guid, string> takenExecutions = new();

    /// <summary>
    /// The stand-in keeps no offline suitcases, so a logged-in user has none to download.
    /// </summary>
    private object Suitcases(FlowCall call) => WithSitting(call, _ => Ok(new List<SharedSuitcase>()));

    /// <summary>
    /// /ClientPreferences/Preferences.xml, the preferences file the clients' PreferencesUpdater (041) reads:
    /// the file --ClientPreferences names, by default ClientPreferences/Preferences.xml beside the stand-in
    /// (without the file, 404: the clients keep their own preferences).
    /// </summary>
    public IResult ClientPreferences()
    {
        var path = Path.GetFullPath(configuration["ClientPreferences"] ?? Path.Combine(AppContext.BaseDirectory, "ClientPreferences", "Preferences.xml"));
        return File.Exists(path) ? Results.File(path, "application/xml") : Results.NotFound();
    }

    /// <summary>
    /// The handed-over executions as AvailableExecutions lists them, each with the identity of
    /// the execution handed over (read from the packed execution, as the server does), by which
    /// the client keeps the job it takes, and its title as task name.
    /// </summary>
    private SharedArchivableQueryResult<SharedExecutionInfo> IdentifiedExecutions(Sitting sitting)
    {
        var result = AvailableExecutions(sitting);
        foreach (var info in result.QueryResult)
        {
            info.ExecutionIdentity = PackedIdentity(executions.GetValueOrDefault(info.HandoverIdentity)?.Handover, "ei") ?? info.HandoverIdentity;
            info.TaskName ??= info.Title;
        }
        return result;
    }

    /// <summary>
    /// An identity (ei: the execution's, hi: the handover's) read from the packed execution handed over, as the server reads it.
    /// </summary>
    private static Guid? PackedIdentity(SharedHandover handover, string name) =>
        handover?.DeliverableExecution?.Data is { } packed && Guid.TryParse((string)JObject.Parse(packed.TrimStart('@'))[name], out var identity) ? identity : null;

    /// <summary>
    /// PickUpExecution as the runtime client (089) sends it, with the handover id as EXECUTION_ID:
    /// answers the packed execution handed over to the user who first takes it; another user is
    /// refused with ExecutionAlreadyPickedUp.
    /// </summary>
    private object PickUpHandedOver(FlowCall call) => WithSitting(call, sitting =>
    {
        var handoverIdentity = ParseGuid(call["EXECUTION_ID"]);
        if (!executions.TryGetValue(handoverIdentity, out var execution) || execution.Finished != null
            || takenExecutions.GetOrAdd(handoverIdentity, sitting.Login) != sitting.Login)
        {
            return Refuse(FlowServerFailureReason.ExecutionAlreadyPickedUp, $"No open handover '{handoverIdentity}'.");
        }
        return Ok(execution.Handover.DeliverableExecution);
    });
}
