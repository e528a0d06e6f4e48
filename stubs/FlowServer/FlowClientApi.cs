// Stand-in for the Flow server (part of stubs/FlowServer): the calls of the Flow clients 004 and 089.
using System.Collections.Concurrent;
using ElbeRix.Coding.FeatureFlags;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

/// <summary>
/// A process that a multi-user workflow started (StartProcess).
/// </summary>
public record FlowProcess(Guid Identity, Guid WorkflowVersion, string Login, DateTime Started);

/// <summary>
/// An execution a runtime client handed over, live or from its offline queue, kept as it was sent.
/// </summary>
public class QueuedExecution
{
    public Guid HandoverIdentity { get; set; }
    public Guid ProcessIdentity { get; set; }
    public string Login { get; set; }
    public SharedHandover Handover { get; set; }
    public DateTime Received { get; set; }
    public DateTime? Finished { get; set; }
}

/// <summary>
/// A start or end event or a log point a client registered; Body is the JSON it posted.
/// </summary>
public record WorkflowEvent(string Kind, string Login, Guid WorkflowIdentity, string Body, DateTime Received);

/// <summary>
/// The calls of the Flow clients (004 ElbeRix.Flow.Client, 089 ElbeRix.Flow.Client.Runtime), in 090's
/// contracts: menus and workflows from the workflow folder, processes, handed-over executions,
/// events and treasures.
/// </summary>
public partial class FlowServerState
{
    private readonly ConcurrentDictionary<Guid, FlowProcess> processes = new();
    // The workflow of each version a process was started with, kept when a newer version's file replaces it (as a server keeps its versions).
    private readonly ConcurrentDictionary<Guid, Workflow> startedWorkflows = new();
    private readonly ConcurrentDictionary<Guid, QueuedExecution> executions = new();
    private readonly ConcurrentQueue<WorkflowEvent> events = new();
    private readonly Guid menuIdentity = Guid.NewGuid();
    private string treasureFolder;

    public IEnumerable<QueuedExecution> Executions => executions.Values;

    public IEnumerable<WorkflowEvent> Events => events;

    /// <summary>
    /// Workflow files (*.json), each a Workflow written by the engine's serializer; by default the
    /// folder Workflows in the content root.
    /// </summary>
    private string WorkflowFolder => configuration["WorkflowFolder"] ?? Path.Combine(configuration[WebHostDefaults.ContentRootKey] ?? "", "Workflows");

    private string TreasureFolder => treasureFolder ??= configuration["TreasureFolder"] ?? Directory.CreateTempSubdirectory("flow-treasures").FullName;

    /// <summary>
    /// The server's feature flags (--Features, comma separated); by default the one whose call it
    /// answers (GetExecutionHelpRequestUpdatedProperties).
    /// </summary>
    private string Features => configuration["Features"] ?? nameof(FlowFeature.ErrorHandlingOfflineTransactions);

    private bool HasFeature(FlowFeature feature) => FeatureSet.FromString(Features).HasFeature(feature);

    // The arguments fill the client's text for the reason (AccessDenied: the user).
    private static object Refuse(FlowServerFailureReason reason, string text, params string[] arguments) =>
        new FlowServerResponse<object>(new FlowServerFailure { Reason = reason, DetailText = text, IsUserError = true, Arguments = arguments.Length > 0 ? [.. arguments] : null });

    /// <summary>
    /// The folder's workflows, read with the engine's type converters, oldest file first.
    /// </summary>
    private List<(Workflow Workflow, string Text)> Workflows()
    {
        if (!Directory.Exists(WorkflowFolder)) return new();
        return new DirectoryInfo(WorkflowFolder).GetFiles("*.json").OrderBy(f => f.LastWriteTimeUtc).Select(file =>
        {
            var text = File.ReadAllText(file.FullName);
            var context = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
            var workflow = (Workflow)context.Writer.ReadManual(new StringReader(text), context).AsTask().GetAwaiter().GetResult();
            return (workflow, text);
        }).ToList();
    }

    /// <summary>
    /// An entry point without roles may be started by every configured user's roles. A workflow
    /// whose identity --SeedKeyNames:{identity} names a key column is seeded by its embedded
    /// workflow that returns the seed table (RecordVariable.SeedRecordTableMember).
    /// </summary>
    private SharedWorkflowHeader HeaderOf(Workflow workflow) => new()
    {
        Identity = workflow.Identity,
        Version = workflow.Version,
        Title = new SharedMultilanguageString((workflow.Languages.Count > 0 ? workflow.Languages : ["en"]).Distinct().ToDictionary(code => code, _ => workflow.WorkflowName)),
        HasSwimlanes = workflow.IsMultiUser,
        CanBeStartedWithoutParameters = workflow.EntryPoints.OfType<UserEntryPoint>().Any(e => e.AllowParameterlessStart || e.StartParameters?.Any() != true),
        StartsInOfflineLane = workflow.DefaultLane.CanRunOffline,
        StartsInMachineLane = workflow.DefaultLane.IsMachineLane,
        RolesWhichCanStartWorkflow = workflow.EntryPoints.OfType<UserEntryPoint>().SelectMany(e => e.Roles.Any() ? e.Roles : users.SelectMany(u => u.Roles)).Distinct().ToList(),
        WorkflowVariablesNameAndType = new(),
        RunTimeAuthenticationDefinitions = new(),
        SeedAuthenticationDefinitions = new(),
        SeedKeyName = configuration[$"SeedKeyNames:{workflow.Identity}"],
        SeedWorkflowVersionOrEmpty = configuration[$"SeedKeyNames:{workflow.Identity}"] == null ? Guid.Empty : workflow.EmbeddedWorkflows
            .FirstOrDefault(e => e.AllSteps.OfType<EndStep>().Any(end => end.ReturnVariableNames.Contains(RecordVariable.SeedRecordTableMember)))?.Version ?? Guid.Empty
    };

    /// <summary>
    /// One menu holding the newest version (newest file) of each workflow in the folder, and an
    /// inbox of its seeds for each seeded one.
    /// </summary>
    private List<SharedMenuConfiguration> Menus()
    {
        var headers = Workflows().GroupBy(w => w.Workflow.Identity).Select(g => HeaderOf(g.Last().Workflow)).ToList();
        return
        [
            new SharedMenuConfiguration
            {
                Identifier = menuIdentity,
                Title = new SharedMultilanguageString("en", configuration["MenuTitle"] ?? "Workflows"),
                RootItems = headers.Select(h => new SharedMenuItem { WorkflowHeaderOrNull = h }).Concat(headers.Where(h => h.SeedWorkflowVersionOrEmpty != Guid.Empty).Select(h => new SharedMenuItem
                {
                    InboxOrNull = new SharedInboxConfiguration
                    {
                        Identifier = h.Identity, Title = h.Title, Sieves =
                        [
                            new SharedInboxWorkflowSieve { Identifier = h.Identity, Type = SieveType.Seed, WorkflowIdentity = h.Identity, CurrentVersionHeaderOrNull = h, TitleTemplate = h.Title }
                        ]
                    }
                })).Concat(HandoverInboxes(headers)).ToList(),
                Categories = new()
            }
        ];
    }

    /// <summary>
    /// The workflows a served menu holds: the published ones.
    /// </summary>
    private HashSet<Guid> PublishedWorkflows() =>
        Menus().SelectMany(m => m.RootItems).Where(i => i.WorkflowHeaderOrNull != null).Select(i => i.WorkflowHeaderOrNull.Identity).ToHashSet();

    /// <summary>
    /// The served menus as workflow tree items (the portal's menus filter), each holding its workflows.
    /// </summary>
    private IEnumerable<WorkflowTreeItem> MenuItems(string language) => Menus().Select(m => new WorkflowTreeItem
    {
        Id = m.Identifier.ToString(),
        Name = m.Title.LanguageOrFirstOrEmptyValue(language),
        IsMenu = true,
        Children = m.RootItems.Select(i => i.WorkflowHeaderOrNull).Where(h => h != null).Select(h => new WorkflowTreeItem
        {
            Id = h.Identity.ToString(), Name = h.Title.LanguageOrFirstOrEmptyValue(language), IsMachineWorkflow = h.StartsInMachineLane, IsPublished = true, Children = new()
        }).ToList()
    });

    private object SerializedWorkflow(Guid version) => Workflows().FirstOrDefault(w => w.Workflow.Version == version) is { Text: not null } found
        ? Ok(new PackedContent("@" + found.Text))
        : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow version '{version}'.");

    private object LatestVersion(Guid identity) => Workflows().LastOrDefault(w => w.Workflow.Identity == identity) is { Workflow: not null } found
        ? Ok(HeaderOf(found.Workflow))
        : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow '{identity}'.");

    /// <summary>
    /// /Download/Workflow/{version}: the workflow file as saved, led by the '@' that marks the
    /// manual-converter format for the client, for a client whose "sid" cookie is the session (or
    /// sitting) key of an open sitting.
    /// </summary>
    public IResult DownloadWorkflow(string sid, string version)
    {
        var key = ParseGuid(sid);
        if (key == Guid.Empty || !sittings.Values.Any(s => s.SessionKey == key || s.SittingKey == key))
        {
            return Results.Unauthorized();
        }
        var found = Workflows().FirstOrDefault(w => w.Workflow.Version == ParseGuid(version));
        return found.Text == null ? Results.NotFound() : Results.Text("@" + found.Text, "application/json");
    }

    private object StartProcess(Sitting sitting, Guid workflowVersion, Guid processIdentity)
    {
        if (Workflows().FirstOrDefault(w => w.Workflow.Version == workflowVersion).Workflow is not { } workflow)
        {
            return Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow version '{workflowVersion}'.");
        }
        startedWorkflows.TryAdd(workflowVersion, workflow);
        processes[processIdentity] = new FlowProcess(processIdentity, workflowVersion, sitting.Login, DateTime.UtcNow);
        return Ok(string.Empty);
    }

    /// <summary>
    /// Keeps the handed-over execution under its handover id (the one sent, else the one in the
    /// packed execution, as the server keys it) and answers that id. A process id the server did
    /// not start is refused with ProcessNotFound, on which the client starts the process again.
    /// </summary>
    private object Handover(Sitting sitting, FlowCall call)
    {
        var processIdentity = ParseGuid(call["PROCESS_ID"]);
        if (processIdentity != Guid.Empty && !processes.ContainsKey(processIdentity))
        {
            return Refuse(FlowServerFailureReason.ProcessNotFound, $"No process '{processIdentity}'.");
        }
        var handover = call.Read<SharedHandover>();
        var handoverIdentity = call["HANDOVER_ID"] != null ? ParseGuid(call["HANDOVER_ID"]) : PackedIdentity(handover, "hi") ?? Guid.NewGuid();
        executions[handoverIdentity] = new QueuedExecution
        {
            HandoverIdentity = handoverIdentity,
            ProcessIdentity = processIdentity,
            Login = sitting.Login,
            Handover = handover,
            Received = DateTime.UtcNow
        };
        return Ok(handoverIdentity.ToString());
    }

    private object FinishHandover(Sitting sitting, SharedHandoverFinished finished)
    {
        // A taken execution belongs to its taker, whose end finishes it.
        if (finished == null || !executions.TryGetValue(finished.HandoverIdentity, out var execution)
            || (takenExecutions.TryGetValue(finished.HandoverIdentity, out var taker) ? taker : execution.Login) != sitting.Login)
        {
            return Refuse(FlowServerFailureReason.AccessDenied, $"No handover '{finished?.HandoverIdentity}' for {sitting.Login}.", sitting.Login);
        }
        execution.Finished = finished.Finished;
        return Ok(string.Empty);
    }

    /// <summary>
    /// The handed-over executions neither taken nor finished (lanes' roles are not modelled: every user sees them).
    /// </summary>
    private SharedArchivableQueryResult<SharedExecutionInfo> AvailableExecutions(Sitting sitting)
    {
        var workflows = Workflows();
        return executions.Values.Where(e => e.Finished == null && !takenExecutions.ContainsKey(e.HandoverIdentity)).OrderBy(e => e.Received).Select(e =>
        {
            var workflow = processes.TryGetValue(e.ProcessIdentity, out var process)
                ? workflows.FirstOrDefault(w => w.Workflow.Version == process.WorkflowVersion).Workflow ?? startedWorkflows.GetValueOrDefault(process.WorkflowVersion) : null;
            return new SharedExecutionInfo
            {
                HandoverIdentity = e.HandoverIdentity,
                ProcessIdentity = e.ProcessIdentity,
                Status = SharedExecutionStatus.Available,
                WorkflowHeader = workflow == null ? null : HeaderOf(workflow),
                Title = workflow == null ? null : HeaderOf(workflow).Title,
                LastUser = e.Login,
                LastUserFullName = FindUser(e.Login)?.FullName ?? e.Login,
                CreationDate = e.Received,
                PublicProperties = new PackedContent()
            };
        }).ToList();
    }

    private object Register(string kind, Sitting sitting, FlowCall call)
    {
        events.Enqueue(new WorkflowEvent(kind, sitting.Login, ParseGuid(call["WORKFLOW_IDENTITY"]), call.Body, DateTime.UtcNow));
        return Ok(string.Empty);
    }

    /// <summary>
    /// Stores the posted bytes as the treasure's file. A treasure of a process the server did not
    /// start is refused with ProcessNotFound.
    /// </summary>
    private object PutTreasure(Sitting sitting, FlowCall call)
    {
        var processIdentity = ParseGuid(call["PROCESS_ID"]);
        if (processIdentity != Guid.Empty && !processes.ContainsKey(processIdentity))
        {
            return Refuse(FlowServerFailureReason.ProcessNotFound, $"No process '{processIdentity}'.");
        }
        File.WriteAllBytes(Path.Combine(TreasureFolder, ParseGuid(call["TREASURE_GUID"]).ToString()), call.Bytes);
        return Ok(string.Empty);
    }

    private object GetTreasure(Sitting sitting, FlowCall call)
    {
        var path = Path.Combine(TreasureFolder, ParseGuid(call["TREASURE_GUID"]).ToString());
        return File.Exists(path) ? File.ReadAllBytes(path) : Refuse(FlowServerFailureReason.FileNotFound, $"No treasure '{call["TREASURE_GUID"]}'.");
    }
}
