// Stand-in for the Flow server, which this project does not have. A small in-memory Flow server
// answering, in their wire form, the calls Portal2 (036/038/057), the Portal2 session service
// stand-in and the Flow clients (004 ElbeRix.Flow.Client, 089 ElbeRix.Flow.Client.Runtime) make:
// {server}/{ApiMethod} (the values of 009's and 090's ApiMethods), parameters in the query string or
// as headers (SITTING_KEY, SESSION_KEY, SECRET_TOKEN, USER_NAME, LANGUAGE_CODE, ...), Newtonsoft JSON
// bodies, every reply HTTP 200 with a FlowServerResponse<T> (Result or Failure; a failure also carries
// 090's FAILURE_RESPONSE_HEADER), treasures as raw bytes.
// State: users (--Users:N:Login/Password/FullName/AccessLevel/Roles/Language; without any, admin/admin
// with AdministerBasicData and user/user with Work), the sittings the log-ins open, the portal
// workflows made by PortalExecutionCreateServerObject and their jobs, the database connectors
// (--Connectors:N:Name/ServerType/Password/ConnectionString) and the Portal2 address last reported.
// For the Flow clients (FlowClientApi.cs): one menu of the workflows in --WorkflowFolder (default
// Workflows in the content root; *.json files, each a Workflow saved with 093's FlowEngineTypeConverters
// and 002's JsonDotNetWriter, read on every call; a seed inbox for each workflow --SeedKeyNames:{identity}
// gives a key column), GetSerializedWorkflow, GetLatestVersion and
// /Download/Workflow/{version} (the file led by '@', for a "sid" cookie holding an open sitting's
// session or sitting key), StartProcess, HandoverExecution (executions kept as sent, listed by GetAvailableExecutions until
// taken or finished: FinishHandoverExecution by the taker, else by the user who handed over), start/end events and log points kept as posted, and treasures stored as
// files in --TreasureFolder (default a fresh temporary folder).
// Calls that need a sitting check SITTING_KEY (full or short Guid); Portal* calls also check
// SECRET_TOKEN against --CommonSecret. A data-source workflow here passes its input table through to
// its output variable, filtered, sorted and paged by the request's query settings. OpenID log-in reads
// the user from the id token's claims without checking its signature (there is no identity provider
// here). "CancelExecution" is this stand-in's own name (ApiMethods has none for cancelling a job).
// GetServerInfo reports the stand-in's build version and --Features (default ErrorHandlingOfflineTransactions).
// Start: dotnet run --project stubs/FlowServer -- --urls http://127.0.0.1:5090 [--WorkflowFolder <folder>]
// The runtime client downloads workflows over https from its server's host: for it serve https with a
// certificate its machine trusts and give it that address, e.g. --urls https://127.0.0.1:5091
// --Kestrel:Certificates:Default:Path <pfx> --Kestrel:Certificates:Default:Password <password>.
using System.Collections.Concurrent;
using System.Text;
using Elberix.Flow.Client.Portal2.Server.Communication;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
using Elberix.Flow.Client.Portal2.Server.Communication.ComponentInstallation;
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using Elberix.Flow.Client.Portal2.Server.Communication.Engine;
using Elberix.Flow.Client.Portal2.Server.Communication.Failures;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using Elberix.Flow.Client.Portal2.Server.Communication.QuerySettings;
using Elberix.Flow.Client.Portal2.Server.Communication.WorkflowAdministration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

FlowServerStandIn.Create(args).Run();

/// <summary>
/// Builds the stand-in; a test can start it in-process with --urls http://127.0.0.1:0.
/// </summary>
public static class FlowServerStandIn
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        // A service, so that a test can read the state (e.g. the Portal2 address last reported).
        builder.Services.AddSingleton<FlowServerState>();
        builder.Services.AddWebClientCors();
        var app = builder.Build();
        var server = app.Services.GetRequiredService<FlowServerState>();
        app.UseCors();
        app.MapConnectorPartner();
        app.MapConnectorDesigner();
        app.MapLegacyClient();
        app.MapGet("/Download/Workflow/{version}", (HttpContext context, string version) => server.DownloadWorkflow(context.Request.Cookies["sid"], version));
        app.MapGet("/ClientPreferences/Preferences.xml", server.ClientPreferences);
        app.Map("/{**apiMethod}", async (HttpContext context, string apiMethod) =>
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            var call = new FlowCall(context, body.ToArray());
            // The connector service joins its calls to an address ending in "/" (a doubled slash).
            var reply = server.Handle(apiMethod.TrimStart('/'), call);
            if (reply is byte[] bytes)
            {
                return Results.Bytes(bytes, "application/octet-stream");
            }
            // The clients tell a failure reply by this header (090's Const.FAILURE_RESPONSE_HEADER).
            if (reply?.GetType().GetProperty("IsSuccess")?.GetValue(reply) is false)
            {
                context.Response.Headers["8396AFEF-958A-4087-859E-6A6E2F0D4209"] = "1";
            }
            return Results.Text(JsonConvert.SerializeObject(reply), "application/json");
        });
        return app;
    }
}

/// <summary>
/// One request: a parameter is read from the query string, else from the headers.
/// </summary>
public class FlowCall(HttpContext context, byte[] bytes)
{
    public byte[] Bytes { get; } = bytes;

    public string Body { get; } = Encoding.UTF8.GetString(bytes).TrimStart((char)0xFEFF);

    public string this[string name] =>
        context.Request.Query.TryGetValue(name, out var value) ? value.ToString()
        : context.Request.Headers.TryGetValue(name, out value) ? value.ToString() : null;

    public T Read<T>() => string.IsNullOrWhiteSpace(Body) ? default : JsonConvert.DeserializeObject<T>(Body);

    public string BaseAddress => $"{context.Request.Scheme}://{context.Request.Host}";
}

public partial class FlowUser
{
    public string Login { get; set; }
    public string Password { get; set; }
    public string FullName { get; set; }
    public SharedAccessLevel AccessLevel { get; set; }
    public List<string> Roles { get; set; } = new();
    public string Language { get; set; } = "en";
}

public class FlowConnector
{
    public string Name { get; set; }
    public string ServerType { get; set; }
    public string Password { get; set; }
    public string ConnectionString { get; set; }
}

public record Sitting(Guid SittingKey, string Login, string DeviceId)
{
    public DateTime Opened { get; } = DateTime.UtcNow;

    public Guid SessionKey { get; set; } = Guid.NewGuid();
}

public record PortalWorkflow(Guid Id, SharedPortalWorkflow Definition);

public class Job
{
    public Guid Identifier { get; set; }
    public Guid WorkflowIdentity { get; set; }
    public string Title { get; set; }
    public string Login { get; set; }
    public string Status { get; set; }
    public Guid HandoverIdentity { get; set; }
    public Dictionary<string, string> StartParameters { get; set; }
    public DateTime LastAccessed { get; set; }
}

/// <summary>
/// The server's state and its operations, one per ApiMethods value.
/// </summary>
public partial class FlowServerState
{
    private readonly IConfiguration configuration;
    private readonly List<FlowUser> users;
    private readonly List<FlowConnector> connectors;
    private readonly ConcurrentDictionary<Guid, Sitting> sittings = new();
    private readonly ConcurrentDictionary<Guid, PortalWorkflow> workflows = new();
    private readonly ConcurrentDictionary<Guid, Job> jobs = new();

    public FlowServerState(IConfiguration configuration)
    {
        this.configuration = configuration;
        users = configuration.GetSection("Users").Get<List<FlowUser>>() ?? new List<FlowUser>
        {
            new() { Login = "admin", Password = "admin", FullName = "Administrator", AccessLevel = SharedAccessLevel.AdministerBasicData, Roles = { "Portal/Administrators" } },
            new() { Login = "user", Password = "user", FullName = "User", AccessLevel = SharedAccessLevel.Work, Roles = { "Portal/Users" } }
        };
        connectors = configuration.GetSection("Connectors").Get<List<FlowConnector>>() ?? new List<FlowConnector>();
    }

    public string Portal2Endpoint { get; private set; }

    private string CommonSecret => configuration["CommonSecret"] ?? "<SSO_COMMON_SECRET>";

    public object Handle(string apiMethod, FlowCall call)
    {
        try
        {
            return apiMethod switch
            {
                "LogIn" or "login" => LogIn(call),
                "LogInPreAuthenticated" => call["SECRET_TOKEN"] != CommonSecret
                    ? Fail(FlowServerFailureReason.InvalidCommonSecret, "The common secret does not match.")
                    : OpenSitting(FindUser(call["USER_NAME"]), call["DEVICE_ID"]),
                "LogInWithOpenid" => LogInWithOpenId(call),
                "RestoreSession" => WithSitting(call, sitting => Ok(SessionOf(sitting))),
                // An unknown sitting is AuthorizationFailed here: the failure Portal2 turns into 401.
                "ValidateSitting" => sittings.TryGetValue(ParseGuid(call["SITTING_KEY"]), out var valid)
                    ? Ok(valid.Login) : Fail(FlowServerFailureReason.AuthorizationFailed, "The sitting is not valid."),
                "TakeSession" => WithSitting(call, sitting => { sitting.SessionKey = ParseGuid(call["SESSION_KEY"]); return Ok(true); }),
                "LogOut" => WithSitting(call, sitting => Ok(sittings.TryRemove(sitting.SittingKey, out _) ? sitting.Login : "")),
                // The status and answer of the help requests (kept through the admin client) of the executions asked for.
                "GetExecutionHelpRequestUpdatedProperties" when HasFeature(ElbeRix.Coding.FeatureFlags.FlowFeature.ErrorHandlingOfflineTransactions) => WithSitting(call, sitting => Ok(HelpRequestUpdates(call["IDENTITIES"]))),
                "GetExternalCredentialsInfo" => Ok(new { FlowPasswordRequired = FindUser(call["USER_NAME"]) != null, ExternalCredentials = Array.Empty<object>() }),
                "GetServerInfo" => Ok(ServerInfo(call)),
                "Configuration/GetServerConfiguration" => Ok(new { ForceLogin = configuration.GetValue<bool>("ForceLogin"), EnableSSO = configuration.GetValue<bool>("EnableSso") }),
                "GetOpenIdConfiguration" => WithSecret(call, () => Ok(OpenIdConfiguration())),
                "PortalUsersAccessGetRoles" => WithPortalSitting(call, _ => Ok(RoleTrees())),
                "PortalConnectorsGetDatabaseConnectors" => WithPortalSitting(call, _ => Ok(connectors.Select(c => new { c.Name, Configuration = new Dictionary<string, string> { ["serverType"] = c.ServerType } }))),
                "PortalConnectorsGetDatabaseConnectorByName" => WithPortalSitting(call, _ => connectors.FirstOrDefault(c => c.Name == call["CONNECTOR_NAME"]) is { } c
                    ? Ok(new { c.Name, Configuration = new Dictionary<string, string> { ["serverType"] = c.ServerType, ["connectionString"] = c.ConnectionString } })
                    : Fail(FlowServerFailureReason.ConnectorError, $"No connector '{call["CONNECTOR_NAME"]}'.")),
                "PortalExecutionCreateServerObject" => WithPortalSitting(call, _ => Ok(CreateWorkflow(call.Read<SharedPortalWorkflow>()))),
                "PortalWorkflowGetWorkflowItemsByParameter" => WithPortalSitting(call, _ => Ok(WorkflowItems(call.Read<SharedPortalWorkflowRequest>()))),
                "PortalWorkflowGetAllInboxItems" => WithPortalSitting(call, _ => Ok(InboxItems(call["LANGUAGE_CODE"]))),
                "PortalDataSourceGetDataSourceWorkflowConfig" => WithPortalSitting(call, _ => WithWorkflow(call["WORKFLOW_IDENTITY"], w => Ok(DataSourceConfig(w)))),
                "PortalDataSourceGetWorkflowDataFieldNames" => WithPortalSitting(call, _ => WithWorkflow(call["WORKFLOW_IDENTITY"], w => Ok(FieldNames(w, call["CUSTOM_PROPERTY_NAME"])))),
                "PortalDataSourceGetWorkflowData" => WithPortalSitting(call, _ => WorkflowData(call.Read<SharedDataSourceWorkflowRequest>())),
                "PortalDataSourceGetWorkflowBinaryData" => WithPortalSitting(call, _ => BinaryData(call.Read<SharedDataSourceWorkflowRequest>())),
                "PortalExecutionRunWorkflow" => WithSitting(call, sitting => WithWorkflow(call["WORKFLOW_IDENTITY"], w => Ok(StartJob(w, sitting, call.Read<Dictionary<string, string>>())))),
                // The runtime client (089) sends WITH_ARCHIVE and reads its executions; Portal2 reads jobs.
                "GetAvailableExecutions" when call["WITH_ARCHIVE"] != null => WithSitting(call, sitting => Ok(IdentifiedExecutions(sitting))),
                "GetAvailableExecutions" => WithSitting(call, sitting => Ok(jobs.Values.Where(j => j.Login == sitting.Login && j.Status != "Completed"
                    && (call["WORKFLOW_IDENTITY"] == null || j.WorkflowIdentity == ParseGuid(call["WORKFLOW_IDENTITY"]))).OrderByDescending(j => j.LastAccessed).ToList())),
                // The runtime client (089) hands over its own execution (IS_FIRST_CALL); Portal2 a job.
                "HandoverExecution" when call["IS_FIRST_CALL"] != null => WithSitting(call, sitting => Handover(sitting, call)),
                "HandoverExecution" => WithJob(call, job => { job.Login = FindUser(call["USER_NAME"])?.Login ?? job.Login; job.Status = "OnHold"; job.HandoverIdentity = Guid.NewGuid(); return Ok(job); }),
                "PickUpExecution" when call["EXECUTION_ID"] != null => PickUpHandedOver(call),
                "PickUpExecution" => WithSitting(call, sitting => PickUp(sitting, ParseGuid(call["HANDOVER_ID"]))),
                "JoinExecutionTracks" => WithJob(call, job => { job.LastAccessed = DateTime.UtcNow; return Ok(job); }),
                "CancelExecution" => WithJob(call, job => { job.Status = "Completed"; return Ok(job); }),
                "ComponentInstallationUpdatePortal2Info" => Ok(!string.IsNullOrEmpty(Portal2Endpoint = call.Read<SharedComponentInstallationUpdatePortal2Info>()?.Portal2Endpoint)),
                "ExecuteConnectorTask" => WithSitting(call, _ => ExecuteConnectorTask(call.Read<JObject>())),
                "GetMenuConfigurationList" => WithSitting(call, _ => Ok(Menus())),
                "GetSerializedWorkflow" => WithSitting(call, _ => SerializedWorkflow(ParseGuid(call["WORKFLOW_VERSION"]))),
                "GetLatestVersion" => WithSitting(call, _ => LatestVersion(ParseGuid(call["WORKFLOW_IDENTITY"]))),
                "StartProcess" => WithSitting(call, sitting => StartProcess(sitting, ParseGuid(call["WORKFLOW_VERSION"]), ParseGuid(call["PROCESS_ID"]))),
                "FinishHandoverExecution" => WithSitting(call, sitting => FinishHandover(sitting, call.Read<ElbeRix.Flow.Communication.DC.SharedHandoverFinished>())),
                "RegisterStartWorkflowEvent" or "RegisterEndWorkflowEvent" or "RegisterLogPoint" => WithSitting(call, sitting => Register(apiMethod, sitting, call)),
                "PutTreasure" => WithSitting(call, sitting => PutTreasure(sitting, call)),
                "GetTreasure" => WithSitting(call, sitting => GetTreasure(sitting, call)),
                "GetSuitcases" => Suitcases(call),
                _ => HandleAdmin(apiMethod, call) ?? HandleWorkflowAdmin(apiMethod, call) ?? HandlePortalV1(apiMethod, call) ?? Fail(FlowServerFailureReason.ServerUnavailable, $"The Flow server stand-in has no operation '{apiMethod}'.")
            };
        }
        catch (Exception e) when (e is JsonException or FormatException)
        {
            return Fail(FlowServerFailureReason.ServerCrush, e.Message);
        }
    }

    private static FlowServerResponse<T> Ok<T>(T result) => new(result);

    /// <summary>
    /// Typed as object, so that "cond ? Ok(x) : Fail(...)" stays a plain object and is not wrapped
    /// by FlowServerResponse's implicit conversion from a result.
    /// </summary>
    // The arguments fill the client's text for the reason (AccessDenied: the user).
    private static object Fail(FlowServerFailureReason reason, string text, params string[] arguments) =>
        new FlowServerResponse<object>(new FlowServerFailure { Reason = reason, DetailText = text, IsUserError = true, Arguments = arguments.Length > 0 ? [.. arguments] : null });

    /// <summary>
    /// Reads a Guid in its 36-character form or in the 22-character short form the clients send.
    /// </summary>
    private static Guid ParseGuid(string value)
    {
        if (string.IsNullOrEmpty(value)) return Guid.Empty;
        if (Guid.TryParse(value, out var guid)) return guid;
        var bytes = new byte[18];
        return Convert.TryFromBase64String(value.Replace("_", "/").Replace("-", "+") + "==", bytes, out var length) && length == 16
            ? new Guid(bytes[..16]) : Guid.Empty;
    }

    private FlowUser FindUser(string login) =>
        users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));

    private object WithSitting(FlowCall call, Func<Sitting, object> then) =>
        sittings.TryGetValue(ParseGuid(call["SITTING_KEY"]), out var sitting)
            ? then(sitting)
            : Fail(FlowServerFailureReason.InvalidSitting, "The sitting is not valid.");

    private object WithSecret(FlowCall call, Func<object> then) =>
        call["SECRET_TOKEN"] == CommonSecret ? then() : Fail(FlowServerFailureReason.InvalidCommonSecret, "The common secret does not match.");

    private object WithPortalSitting(FlowCall call, Func<Sitting, object> then) => WithSecret(call, () => WithSitting(call, then));

    private object WithWorkflow(string identity, Func<PortalWorkflow, object> then) =>
        workflows.TryGetValue(ParseGuid(identity), out var workflow)
            ? then(workflow)
            : Fail(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow '{identity}'.");

    private object WithJob(FlowCall call, Func<Job, object> then) => WithSitting(call, sitting =>
        jobs.TryGetValue(ParseGuid(call["EXECUTION_ID"]), out var job) && job.Login == sitting.Login
            ? then(job)
            : Fail(FlowServerFailureReason.AccessDenied, $"No execution '{call["EXECUTION_ID"]}' for {sitting.Login}.", sitting.Login));

    private object LogIn(FlowCall call)
    {
        var user = FindUser(call["USER_NAME"]);
        var password = call.Read<JObject>()?["FlowPassword"]?.ToString();
        return !PasswordMatches(user, password)
            ? Fail(FlowServerFailureReason.InvalidUserNameOrPassword, "Invalid user name or password.")
            : OpenSitting(user, call["DEVICE_ID"]);
    }

    private object LogInWithOpenId(FlowCall call)
    {
        var openId = OpenIdConfiguration();
        var idToken = call["ID_TOKEN"] ?? call.Read<JObject>()?["IdToken"]?.ToString();
        var parts = idToken?.Split('.');
        if (!openId.IsActive || parts == null || parts.Length < 2)
        {
            return Fail(FlowServerFailureReason.InvalidAuthenticatorToken, "OpenID log-in is not active or the id token is not a JWT.");
        }
        var payload = parts[1].Replace('-', '+').Replace('_', '/');
        var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
        var name = claims[openId.UserNameClaimsKey ?? "preferred_username"]?.ToString();
        if (openId.ExcludeDomain && name != null)
        {
            name = name.Split('@')[0].Split('\\').Last();
        }
        var user = FindUser(name);
        return user == null ? Fail(FlowServerFailureReason.AuthorizationFailed, $"No user '{name}'.") : OpenSitting(user, call["DEVICE_ID"]);
    }

    private object OpenSitting(FlowUser user, string deviceId)
    {
        if (user == null)
        {
            return Fail(FlowServerFailureReason.InvalidUserNameOrPassword, "Unknown user.");
        }
        if (DeviceRefusal(user, deviceId) is { } refused)
        {
            return refused;
        }
        var sitting = new Sitting(Guid.NewGuid(), user.Login, deviceId);
        sittings[sitting.SittingKey] = sitting;
        return Ok(SessionOf(sitting));
    }

    private SharedSession SessionOf(Sitting sitting)
    {
        var user = FindUser(sitting.Login);
        return new SharedSession
        {
            SessionKey = sitting.SessionKey,
            SittingKey = sitting.SittingKey,
            Login = user.Login,
            UserFullName = user.FullName ?? user.Login,
            LanguageCode = user.Language,
            Culture = user.Language,
            AccessLevel = user.AccessLevel,
            Roles = user.Roles,
            AllUserRoles = user.Roles,
            RoleTrees = RoleTrees(),
            UserOptions = new SharedUserOptions { LanguageCode = user.Language },
            CustomProperties = new(),
            CustomUserProperties = new()
        };
    }

    private SharedServerInfo ServerInfo(FlowCall call) => new()
    {
        InstallationName = configuration["InstallationName"] ?? "Flow server stand-in",
        ServerAddress = call.BaseAddress,
        Languages = ServerLanguages().Select(l => new SharedLanguage(l.Code, l.Name)).ToList(),
        // The stand-in's build version (FlowServer.csproj): the server generation whose calls it answers.
        NcAssemblyVersion = typeof(FlowServerState).Assembly.GetName().Version is { } v ? new() { Major = v.Major, Minor = v.Minor, Build = v.Build, Revision = v.Revision } : new(),
        Features = Features
    };

    private SharedUltimateOpenIdConfiguration OpenIdConfiguration() => savedOpenId ??
        configuration.GetSection("OpenId").Get<SharedUltimateOpenIdConfiguration>() ?? new SharedUltimateOpenIdConfiguration { AllowUserPasswordLogin = true };

    /// <summary>
    /// One tree per first path segment of the users' roles ("Portal/Administrators" lies in tree
    /// "Portal"), each role nested under its parent path.
    /// </summary>
    private List<SharedRoleTree> RoleTrees() => WithSavedRoleTrees(users.SelectMany(u => u.Roles).Distinct()
        .GroupBy(path => path.Split('/')[0])
        .Select(tree => new SharedRoleTree { Name = tree.Key, DisplayName = tree.Key, Roles = NestRoles(tree.Key, tree.ToList()) })
        .ToList());

    private static List<SharedRole> NestRoles(string parent, List<string> paths) => paths
        .Where(p => p.StartsWith(parent + "/"))
        .Select(p => parent + "/" + p.Substring(parent.Length + 1).Split('/')[0])
        .Distinct()
        .Select(p => new SharedRole { Path = p, DisplayName = p.Split('/').Last(), Children = NestRoles(p, paths) })
        .ToList();

    private Guid CreateWorkflow(SharedPortalWorkflow definition)
    {
        var workflow = new PortalWorkflow(Guid.NewGuid(), definition);
        workflows[workflow.Id] = workflow;
        return workflow.Id;
    }

    private List<WorkflowTreeItem> WorkflowItems(SharedPortalWorkflowRequest request) => workflows.Values
        .Where(w =>
        {
            var template = w.Definition.WorkflowTemplate;
            var machine = w.Definition.WorkflowType == ServerObjectType.Machine;
            return (request.DataSourceWorkflows && template == SharedPortalWorkflowTemplate.DataSource)
                || (request.DataSourceWithPagingAndFilteringWorkflow && template == SharedPortalWorkflowTemplate.DataSourceWithPagingAndFiltering)
                || (request.MachineWorkflow && machine && template == SharedPortalWorkflowTemplate.Crud)
                || (request.UserWorkflow && !machine && template == SharedPortalWorkflowTemplate.Crud);
        })
        .Select(w => new WorkflowTreeItem
        {
            Id = w.Id.ToString(),
            Name = w.Definition.Name,
            IsMachineWorkflow = w.Definition.WorkflowType == ServerObjectType.Machine,
            IsPublished = PublishedWorkflows().Contains(w.Id),
            IsDataSourceWorkflow = w.Definition.WorkflowTemplate == SharedPortalWorkflowTemplate.DataSource,
            IsDataSourceWithPagingAndFilteringWorkflow = w.Definition.WorkflowTemplate == SharedPortalWorkflowTemplate.DataSourceWithPagingAndFiltering,
            WorkflowHeader = Header(w),
            Children = new()
        })
        .Concat(request.Menu ? MenuItems(request.Language) : [])
        .ToList();

    private static SharedWorkflowHeader Header(PortalWorkflow w) => new()
    {
        Identity = w.Id,
        Title = new SharedMultilanguageString("en", w.Definition.Name),
        CanBeStartedWithoutParameters = w.Definition.InputVariables == null || !w.Definition.InputVariables.Any(),
        StartsInMachineLane = w.Definition.WorkflowType == ServerObjectType.Machine,
        WorkflowVariablesNameAndType = (w.Definition.InputVariables ?? []).Select(v => $"{v.Name}:{v.VariableType}").ToList()
    };

    private static List<string> InputFields(PortalWorkflow w) =>
        (w.Definition.InputVariables ?? []).FirstOrDefault(v => v.Name == w.Definition.InputTableName)?.Children?.Select(c => c.Name).ToList() ?? new();

    private static SharedDataSourceWorkflowConfig DataSourceConfig(PortalWorkflow w) => new()
    {
        WorkflowIdentifier = w.Id,
        WorkflowName = w.Definition.Name,
        Input = new SharedTableVariable { Name = w.Definition.InputTableName, FieldNames = InputFields(w) },
        QuerySettings = new SharedQuerySettings(),
        Output = new SharedDataSourceWorkflowOutput { TableVariableNames = new() { w.Definition.OutputVariable } }
    };

    private static List<string> FieldNames(PortalWorkflow w, string outputVariable) =>
        outputVariable == w.Definition.OutputVariable ? InputFields(w) : new();

    /// <summary>
    /// The workflow's output is its input table: search predicates filter it, sort predicates order
    /// it and PageSize/PageNumber (counted from 1; 0 means all) cut one page; TotalCount is the
    /// count before paging.
    /// </summary>
    private object WorkflowData(SharedDataSourceWorkflowRequest request) => WithWorkflow(request?.WorkflowIdentifier.ToString(), w =>
    {
        if (request.OutputVariableName != w.Definition.OutputVariable)
        {
            return Fail(FlowServerFailureReason.ConnectorError, $"The workflow has no output variable '{request.OutputVariableName}'.");
        }
        var input = request.Input ?? new SharedTable();
        var settings = request.QuerySettings ?? new SharedQuerySettings();
        IEnumerable<List<object>> rows = input.Rows.Where(row => (settings.Search ?? new()).All(p => Matches(input.FieldNames, row, p)));
        foreach (var sort in (settings.Sort ?? new()).Where(s => s.OrderBy != SharedQuerySortOrder.None).Reverse())
        {
            var index = input.FieldNames.IndexOf(sort.Code);
            rows = sort.OrderBy == SharedQuerySortOrder.Ascending ? rows.OrderBy(r => Cell(r, index)) : rows.OrderByDescending(r => Cell(r, index));
        }
        var all = rows.ToList();
        var page = settings.PageSize > 0 ? all.Skip(Math.Max(settings.PageNumber - 1, 0) * settings.PageSize).Take(settings.PageSize).ToList() : all;
        return Ok(new SharedDataSourceWorkflowResponse { Output = new SharedTable { FieldNames = input.FieldNames, Rows = page }, TotalCount = all.Count });
    });

    private static string Cell(List<object> row, int index) => index >= 0 && index < row.Count ? row[index]?.ToString() : null;

    private static bool Matches(List<string> fields, List<object> row, SharedQuerySearchPredicate predicate)
    {
        var own = predicate.Key == null || Matches(Cell(row, fields.IndexOf(predicate.Key)) ?? "", predicate.Operator, predicate.Value ?? "");
        if (predicate.Predicates == null || predicate.Predicates.Count == 0) return own;
        var inner = predicate.Predicates.Select(p => Matches(Cell(row, fields.IndexOf(p.Key)) ?? "", p.Operator, p.Value ?? ""));
        return predicate.Logic == SharedQuerySearchLogic.LogicOr ? inner.Any(m => m) : own && inner.All(m => m);
    }

    private static bool Matches(string cell, SharedQuerySearchOperator op, string value)
    {
        var compare = decimal.TryParse(cell, out var a) && decimal.TryParse(value, out var b) ? a.CompareTo(b) : string.Compare(cell, value, StringComparison.OrdinalIgnoreCase);
        return op switch
        {
            SharedQuerySearchOperator.Contains => cell.Contains(value, StringComparison.OrdinalIgnoreCase),
            SharedQuerySearchOperator.DoesNotContain => !cell.Contains(value, StringComparison.OrdinalIgnoreCase),
            SharedQuerySearchOperator.StartsWith => cell.StartsWith(value, StringComparison.OrdinalIgnoreCase),
            SharedQuerySearchOperator.NotStartsWith => !cell.StartsWith(value, StringComparison.OrdinalIgnoreCase),
            SharedQuerySearchOperator.EndsWith => cell.EndsWith(value, StringComparison.OrdinalIgnoreCase),
            SharedQuerySearchOperator.NotEndsWith => !cell.EndsWith(value, StringComparison.OrdinalIgnoreCase),
            SharedQuerySearchOperator.Equals => compare == 0,
            SharedQuerySearchOperator.NotEqual => compare != 0,
            SharedQuerySearchOperator.GreaterThan => compare > 0,
            SharedQuerySearchOperator.LessThan => compare < 0,
            SharedQuerySearchOperator.GreaterThanOrEquals => compare >= 0,
            SharedQuerySearchOperator.LessThanOrEquals => compare <= 0,
            SharedQuerySearchOperator.IsNull or SharedQuerySearchOperator.IsEmpty => cell.Length == 0,
            SharedQuerySearchOperator.IsNotNull or SharedQuerySearchOperator.IsNotEmpty or SharedQuerySearchOperator.NotNullOrEmpty => cell.Length > 0,
            SharedQuerySearchOperator.InSelector => value.Split(',').Contains(cell),
            SharedQuerySearchOperator.NotInSelector => !value.Split(',').Contains(cell),
            _ => true
        };
    }

    /// <summary>
    /// A binary data-source workflow returns the content of its input's first cell: base64 text
    /// is decoded, any other text is sent as UTF-8.
    /// </summary>
    private object BinaryData(SharedDataSourceWorkflowRequest request) => WithWorkflow(request?.WorkflowIdentifier.ToString(), _ =>
    {
        var text = request.Input?.Rows.FirstOrDefault()?.FirstOrDefault()?.ToString() ?? "";
        var buffer = new byte[text.Length];
        return Convert.TryFromBase64String(text, buffer, out var written) ? buffer[..written] : Encoding.UTF8.GetBytes(text);
    });

    private Job StartJob(PortalWorkflow w, Sitting sitting, Dictionary<string, string> startParameters)
    {
        var job = new Job
        {
            Identifier = Guid.NewGuid(), WorkflowIdentity = w.Id, Title = w.Definition.Name, Login = sitting.Login,
            Status = "Running", StartParameters = startParameters ?? new(), LastAccessed = DateTime.UtcNow
        };
        jobs[job.Identifier] = job;
        return job;
    }

    private object PickUp(Sitting sitting, Guid handoverIdentity)
    {
        var job = jobs.Values.FirstOrDefault(j => j.HandoverIdentity == handoverIdentity && j.Status == "OnHold");
        if (job == null)
        {
            return Fail(FlowServerFailureReason.ExecutionAlreadyPickedUp, $"No open handover '{handoverIdentity}'.");
        }
        job.Login = sitting.Login;
        job.Status = "Running";
        job.LastAccessed = DateTime.UtcNow;
        return Ok(job);
    }

    /// <summary>
    /// Runs a connector task against a configured connector; a connector with a password refuses a
    /// task that brings another one. The result is the task as run, without its password.
    /// </summary>
    private object ExecuteConnectorTask(JObject task)
    {
        var connector = connectors.FirstOrDefault(c => c.Name == task?["ConnectorName"]?.ToString());
        if (connector == null)
        {
            return Fail(FlowServerFailureReason.ConnectorError, $"No connector '{task?["ConnectorName"]}'.");
        }
        if (connector.Password != null && connector.Password != task["Password"]?.ToString())
        {
            return Fail(FlowServerFailureReason.InvalidExternalCredentials, $"The credentials for '{connector.Name}' are not valid.");
        }
        task.Remove("Password");
        return Ok(task);
    }
}
