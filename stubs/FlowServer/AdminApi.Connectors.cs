// Stand-in for the Flow server (part of stubs/FlowServer): the admin client's (085) connector and
// monitoring calls. Connector configurations are those the connector services reported
// (WorkflowAdminApi.cs) and those the admin client saved: a saved one goes to its connector service as a
// configuration change on the service's configuration channel (ConnectorPartnerApi.cs), and the service's
// validation errors are the answer. Monitoring: the handed-over executions not finished are the tasks,
// grouped by workflow as the monitored applications.
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using PortalAccessLevel = Elberix.Flow.Client.Portal2.Server.Communication.SharedAccessLevel;

public partial class FlowServerState
{
    private readonly HashSet<Guid> deletedConnectorConfigurations = new();

    public object HandleAdminConnectors(string apiMethod, FlowCall call) => apiMethod switch
    {
        "BasicAdminGetConnectorConfigurations" => WithSitting(call, _ => Ok(AdminConnectorConfigurations())),
        "BasicAdminSaveConnectorConfiguration" => WithAdmin(call, sitting => SaveConnectorConfiguration(sitting, call.Read<SharedConnectorConfiguration>())),
        "BasicAdminDeleteConnectorConfiguration" => WithAdmin(call, sitting => DeleteConnectorConfiguration(sitting, call.Read<SharedConnectorConfiguration>())),
        "BasicAdminUnregisterConnectorService" => WithAdmin(call, _ => call.Read<SharedConnectorConfiguration>()?.ConnectorService is { } service && connectorServices.ContainsKey(service)
            ? Ok(connectorServices.TryRemove(service, out var _).ToString()) : Refuse(FlowServerFailureReason.ConnectorError, "No such connector service is registered.")),
        "BasicAdminGetConnectorService" => WithAdmin(call, _ => connectorServices.TryGetValue(ParseGuid(call["CONNECTOR_SERVICE_ID"]), out var registration)
            ? Ok(new SharedConnectorService
            {
                Id = registration.Request.Id, DisplayName = registration.Request.DisplayName, Description = registration.Request.Description,
                MachineName = registration.Request.MachineName, CanTestCredentials = registration.Request.CanTestCredentials, Version = registration.Request.Version
            })
            : Refuse(FlowServerFailureReason.ConnectorError, $"No connector service '{call["CONNECTOR_SERVICE_ID"]}' is registered.")),
        "BasicAdminPingConnectorService" => WithAdmin(call, _ => Ok<bool?>(connectorServices.ContainsKey(ParseGuid(call["CONNECTOR_SERVICE_ID"])))),
        "BasicAdminTestConnectorCredentials" => WithAdmin(call, sitting => AskConnectorService(sitting, ParseGuid(call["CONNECTOR_ID"]), MiscOperation.TestCredentials,
            new TestCredentialsRequest { Configuration = call.Read<Dictionary<Guid, string>>() ?? new() }, (TestCredentialsResponse r) => new SharedConnectorTestCredentialsResult
            {
                Success = r.Success, Message = r.Message, ResultType = (SharedConnectorTestResultType)(int)r.ResultType
            })),
        "BasicAdminGetConnectorManagementUI" => WithAdmin(call, sitting => AskConnectorService(sitting, ParseGuid(call["CONNECTOR_ID"]), MiscOperation.GetManagementUI,
            new GetManagementUIRequest { FlowUser = sitting.Login }, (GetManagementUIResponse r) => TaskUI(r.FileName, r.Editor, r.Version, r.UIData))),
        "BasicAdminGetConnectorTaskConfigurationUI" => WithAdmin(call, sitting => AskConnectorService(sitting, ParseGuid(call["CONNECTOR_ID"]), MiscOperation.GetTaskUI,
            new GetTaskUIRequest { FlowUser = sitting.Login, InformationOnly = call["WITH_ARCHIVE"] == "True" }, (GetTaskUIResponse r) => TaskUI(r.FileName, r.Editor, r.Version, r.UIData)),
            PortalAccessLevel.AdministerWorkflows),
        "WorkflowAdminMigrateConnectorServiceTask" => WithAdmin(call, sitting => AskConnectorService(sitting, ParseGuid(call["CONNECTOR_ID"]), MiscOperation.TaskMigration,
            new TaskMigrationRequest { ToConnectorId = ParseGuid(call["CONNECTOR_ID"]), TaskConfig = call.Body, FromVersion = call["CONNECTOR_TASK_MIGRATE_FROM_VERSION"] },
            (TaskMigrationResponse r) => new SharedConnectorTaskMigrationResults { MigratedTaskConfig = r.MigratedTaskConfig?.TaskConfig, MigrationFailed = r.MigrationFailed, ErrorMessage = r.ErrorMessage }),
            PortalAccessLevel.AdministerWorkflows),
        // The admin client's relay text is a RelayMessage as base64 (its reply too); a metadata request is that text
        // AES-encrypted with the NCADM shared secret, as is the reply.
        "BasicAdminSendConnectorServiceRelayMessage" => WithAdmin(call, _ => Relay(ParseGuid(call["CONNECTOR_SERVICE_ID"]), call.Body.Trim(), reply => reply)),
        "BasicAdminGetConnectorServiceOperationMetadata" => WithAdmin(call, _ => Relay(ParseGuid(call["CONNECTOR_SERVICE_ID"]),
            Crypto.DecryptStringAES(call.Body.Trim(), Crypto.GetSharedSecret(Crypto.SharedSecret.NCADM)), reply => Crypto.EncryptStringAES(reply, Crypto.GetSharedSecret(Crypto.SharedSecret.NCADM))),
            PortalAccessLevel.AdministerWorkflows),
        "BasicAdminGetConnectorSpecies" => WithAdmin(call, _ => Ok(ConnectorSpecies())),
        "WorkflowAdminGetConnectorSpecies" => WithAdmin(call, _ => Ok(ConnectorSpecies()), PortalAccessLevel.AdministerWorkflows),
        "WorkflowAdminGetConnectors" => WithAdmin(call, _ => Ok(AdminConnectorConfigurations().Select(c => new SharedDesignerConnector
        {
            Name = c.Name, NewConnectorName = c.Name, Species = c.Species, ConnectorId = c.Id, ConnectorService = c.ConnectorService, ConnectorServiceName = c.ConnectorServiceName,
            Version = c.Version, Tags = c.Tags, RequiresAuthentication = c.RequiresAuthentication, Configuration = c.Configuration ?? new()
        }).ToList()), PortalAccessLevel.AdministerWorkflows),
        "BasicAdminGetProfileConnectorsUserSettings" => WithAdmin(call, _ => Ok(users.ToList().ToDictionary(u => u.Login, u => new SharedProfileConnectorsUserSettings
        {
            Profile = ProfileOf(u), Connectors = Store("ConnectorUserSettings").Where(s => Same((string)s["Login"], u.Login)).Select(s => s.ToObject<SharedConnectorUserSettings>()).ToList()
        }))),
        "BasicAdminGetAdminDisplaySettings" => WithAdmin(call, _ => Ok(new SharedAdminContentDisplaySettings { DisplayLDAPConfig = configuration.GetValue("DisplayLdapConfig", true) })),
        "MonitoringGetPagedTasks" => WithAdmin(call, _ => Ok(Page(MonitoringTasks(call.Read<SharedMonitoringTasksRequest>()), call.Read<SharedMonitoringTasksRequest>()))),
        "MonitoringGetTasksFilteredByPublicProps" => WithAdmin(call, _ => Ok(MonitoringTasks(call.Read<SharedMonitoringTasksRequest>()))),
        "MonitoringGetMonitoringApplications" => WithAdmin(call, _ => Ok(MonitoringTasks(null).GroupBy(t => t.WorkflowIdentity).Select(g => new SharedMonitoringApplication
        {
            ApplicationIdentifier = g.Key, ApplicationTitle = g.First().Application, RunningInstances = g.Select(t => t.ProcessIdentity).Distinct().Count(),
            PublicPropertyDescriptions = []
        }).ToList())),
        "MonitoringGetMonitoringApplicationInstances" => WithAdmin(call, _ => call.Read<SharedMonitoredApplicationInstancesRequest>() is { } request
            ? Ok(Page(executions.Values.Where(e => e.Finished == null && processes.TryGetValue(e.ProcessIdentity, out var p) && WorkflowOfVersion(p.WorkflowVersion) == request.ApplicationIdentity)
                .GroupBy(e => e.ProcessIdentity).Select(g => new SharedMonitoringApplicationInstance
                {
                    InstanceIdenfier = g.Key.ToString(), PublicProperties = new(), StartTime = processes[g.Key].Started
                }).ToList(), request))
            : Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")),
        _ => null
    };

    /// <summary>The reported configurations, where the admin client's saved ones replace theirs, less the deleted.</summary>
    private List<SharedConnectorConfiguration> AdminConnectorConfigurations()
    {
        var saved = Store("ConnectorConfigurations").Select(c => c.ToObject<SharedConnectorConfiguration>()).ToList();
        lock (deletedConnectorConfigurations)
        {
            return saved.Concat(ConnectorConfigurations().Where(c => !saved.Any(s => s.Id == c.Id)))
                .Where(c => c.Id == null || !deletedConnectorConfigurations.Contains(c.Id.Value)).ToList();
        }
    }

    /// <summary>The species of the configurations; none is licensed (the stand-in holds no licence).</summary>
    private List<SharedConnectorSpecies> ConnectorSpecies() => AdminConnectorConfigurations().Where(c => c.Species != null)
        .GroupBy(c => (c.Species, c.ConnectorService)).Select(g => new SharedConnectorSpecies
        {
            Species = g.Key.Species, ConnectorService = g.Key.ConnectorService, DisplayName = g.Key.Species, IsLicensed = false, ConfigurationKeys = new()
        }).ToList();

    private object SaveConnectorConfiguration(Sitting sitting, SharedConnectorConfiguration c)
    {
        if (c == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        var created = c.Id is null || c.Id == Guid.Empty || !AdminConnectorConfigurations().Any(k => k.Id == c.Id);
        c.Id = c.Id is null || c.Id == Guid.Empty ? Guid.NewGuid() : c.Id;
        var answer = SendConfigurationChange(sitting, c, created ? ConfigurationChange.Create : ConfigurationChange.Update);
        if (answer is string failure) return Refuse(FlowServerFailureReason.ConnectorError, failure);
        var errors = ((List<string>)answer).ToArray();
        if (errors.Length == 0)
        {
            lock (deletedConnectorConfigurations) deletedConnectorConfigurations.Remove(c.Id.Value);
            Put("ConnectorConfigurations", Newtonsoft.Json.Linq.JObject.FromObject(c), "Id");
        }
        return Ok(new SharedConnectorValidationResults { Errors = errors, Warnings = [] });
    }

    private object DeleteConnectorConfiguration(Sitting sitting, SharedConnectorConfiguration c)
    {
        if (c?.Id == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        if (SendConfigurationChange(sitting, c, ConfigurationChange.Delete) is string failure) return Refuse(FlowServerFailureReason.ConnectorError, failure);
        Remove("ConnectorConfigurations", i => ParseGuid((string)i["Id"]) == c.Id);
        lock (deletedConnectorConfigurations) deletedConnectorConfigurations.Add(c.Id.Value);
        return Ok<bool?>(true);
    }

    /// <summary>
    /// Hands the change to the configuration's connector service and waits (--ConnectorAnswerSeconds,
    /// default 30) for its answer: its validation errors, or why there is none (a string).
    /// </summary>
    private object SendConfigurationChange(Sitting sitting, SharedConnectorConfiguration c, ConfigurationChange change)
    {
        if (c.ConnectorService is not { } service || !connectorServices.ContainsKey(service))
        {
            return $"The connector service '{c.ConnectorService}' of '{c.Name}' is not registered.";
        }
        var request = new ConfigurationSynchronizationRequestMessage
        {
            CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = sitting.Login, ChangedBy = sitting.Login, Change = change,
            RawConfiguration = new RawConfiguration
            {
                Id = c.Id.Value, Name = c.Name, Species = c.Species, Tags = c.Tags, ConnectorServiceId = service, RequiresAuthentication = c.RequiresAuthentication,
                Configuration = (c.Configuration ?? new()).Where(p => Guid.TryParse(p.Key, out _)).ToDictionary(p => Guid.Parse(p.Key), p => p.Value)
            }
        };
        EnqueueConnectorWork(service, "configuration", request);
        try
        {
            var answer = WaitForConnectorAnswerAsync(request.CorrelationId, TimeSpan.FromSeconds(configuration.GetValue("ConnectorAnswerSeconds", 30))).GetAwaiter().GetResult();
            return answer is ConfigurationSynchronizationResponseMessage response ? response.ValidationErrors ?? new List<string>() : $"The connector service answered {answer?.GetType().Name}.";
        }
        catch (TimeoutException)
        {
            return $"The connector service '{service}' did not answer.";
        }
    }

    /// <summary>
    /// Asks the connector's service (its configuration names it) on the misc channel and maps its
    /// answer; a failed answer is refused with its message.
    /// </summary>
    private object AskConnectorService<TResponse>(Sitting sitting, Guid connectorId, MiscOperation operation, MiscOperationRequest request, Func<TResponse, object> map)
        where TResponse : MiscOperationResponse
    {
        var connector = AdminConnectorConfigurations().FirstOrDefault(c => c.Id == connectorId);
        if (connector?.ConnectorService is not { } service || !connectorServices.ContainsKey(service))
        {
            return Refuse(FlowServerFailureReason.ConnectorError, $"No registered connector service holds the connector '{connectorId}'.");
        }
        var message = new MiscOperationRequestMessage { CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = sitting.Login, ConnectorId = connectorId, Operation = operation, Request = request };
        EnqueueConnectorWork(service, "misc", message);
        try
        {
            var answer = WaitForConnectorAnswerAsync(message.CorrelationId, TimeSpan.FromSeconds(configuration.GetValue("ConnectorAnswerSeconds", 30))).GetAwaiter().GetResult() as MiscOperationResponseMessage;
            return answer is { HasFailed: false, Response: TResponse response } ? Ok(map(response))
                : Refuse(FlowServerFailureReason.ConnectorError, answer?.ErrorMessage ?? $"The connector service answered no {typeof(TResponse).Name}.");
        }
        catch (TimeoutException)
        {
            return Refuse(FlowServerFailureReason.ConnectorError, $"The connector service '{service}' did not answer.");
        }
    }

    private static readonly HttpClient relayClient = new();

    /// <summary>Hands the relay message to the service's relay address; the answer's relay message is the reply.</summary>
    private object Relay(Guid service, string base64, Func<string, string> reply)
    {
        if (!connectorServices.TryGetValue(service, out var registration) || string.IsNullOrEmpty(registration.Request.DesignEndpoint))
        {
            return Refuse(FlowServerFailureReason.ConnectorError, $"The connector service '{service}' is not registered with a relay address.");
        }
        var relay = RelayMessage.FromBase64String(base64);
        relay.ConnectorId = relay.ConnectorId == Guid.Empty ? service : relay.ConnectorId;
        try
        {
            return Ok(reply(PostRelayAsync(service, relay, relayClient).GetAwaiter().GetResult().Message.ToBase64String()));
        }
        catch (HttpRequestException e)
        {
            return Refuse(FlowServerFailureReason.ConnectorError, $"The connector service '{service}' did not answer: {e.Message}");
        }
    }

    private static SharedConnectorTaskUI TaskUI(string fileName, Elberix.Connector.Shared.Misc.Model.Editor editor, string version, byte[] data) => new()
    {
        FileName = fileName, Assembly = data, Version = version, EditorName = editor?.Name, EditorVersion = editor?.Version,
        EditorAssemblyName = editor?.Assembly, EditorAssemblyVersion = editor?.AssemblyVersion
    };

    private Guid WorkflowOfVersion(Guid version) => Workflows().FirstOrDefault(w => w.Workflow.Version == version).Workflow?.Identity ?? Guid.Empty;

    /// <summary>The handed-over executions not finished, filtered by assignee and by process.</summary>
    private List<SharedMonitoringTask> MonitoringTasks(SharedMonitoringTasksRequest request)
    {
        var workflows = Workflows();
        return executions.Values.Where(e => e.Finished == null).OrderBy(e => e.Received).Select(e =>
        {
            var workflow = processes.TryGetValue(e.ProcessIdentity, out var process) ? workflows.FirstOrDefault(w => w.Workflow.Version == process.WorkflowVersion).Workflow : null;
            return new SharedMonitoringTask
            {
                HandoverIdentity = e.HandoverIdentity, ProcessIdentity = e.ProcessIdentity, WorkflowIdentity = workflow?.Identity ?? Guid.Empty,
                TaskName = workflow?.WorkflowName, Application = workflow?.WorkflowName, Assignee = e.Login, CalculatedProcessIdentity = e.ProcessIdentity.ToString(),
                Created = e.Received.ToString("o"), Status = SharedExecutionStatus.Available
            };
        }).Where(t => string.IsNullOrEmpty(request?.AssigneeIdentityFilter) || Same(t.Assignee, request.AssigneeIdentityFilter))
          .Where(t => string.IsNullOrEmpty(request?.CalculatedProcessIdentityFilter) || (request.StrictFilter ? t.CalculatedProcessIdentity == request.CalculatedProcessIdentityFilter
              : t.CalculatedProcessIdentity.Contains(request.CalculatedProcessIdentityFilter, StringComparison.OrdinalIgnoreCase)))
          .ToList();
    }

    /// <summary>One page (PageNumber from 1; PageSize 0 means all) of the items.</summary>
    private static SharedExtendedQueryResponse<T> Page<T>(List<T> items, SharedExtendedQueryRequest request)
    {
        var size = request?.PageSize > 0 ? request.PageSize : Math.Max(items.Count, 1);
        var number = Math.Max(request?.PageNumber ?? 1, 1);
        return new SharedExtendedQueryResponse<T>
        {
            MainCount = items.Count, TotalCount = items.Count, PageCount = (items.Count + size - 1) / size, PageNumber = number,
            QueryResult = items.Skip((number - 1) * size).Take(size).ToList()
        };
    }
}
