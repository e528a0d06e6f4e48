// Stand-in for the Portal2 session service, which this project does not have. It answers the calls
// Portal2 (036/038/057) makes, in their wire form: api/... routes, the session headers SITTING_KEY,
// SESSION_KEY, User, Language and DEVICE_ID, JSON bodies, plain JSON replies (GET api/sessions
// replies encrypted with 056's ApiMessageService, the data-source calls bring their request the
// same way in SecretData), errors as an ErrorContainer whose ResponseStatus.Message holds the
// Message JSON. It keeps the portal sessions it opened and does the work on the Flow server
// (--FlowServerAddress, e.g. the stubs/FlowServer stand-in; --CommonSecret as there): log-ins open sittings there, the
// sitting decides each call, workflows run as jobs there. A session is an administrator's when its
// access level is above Work. Query data sources run their SQL on SQLite, through the connector's
// connectionString that the Flow server holds.
// Start: dotnet run --project stubs/Portal2SessionService -- --urls http://127.0.0.1:5091 --FlowServerAddress http://127.0.0.1:5090
using System.Collections.Concurrent;
using System.Net;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

Portal2SessionServiceStandIn.Create(args).Run();

/// <summary>
/// Builds the stand-in; a test can start it in-process with --urls http://127.0.0.1:0.
/// </summary>
public static class Portal2SessionServiceStandIn
{
    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var service = new SessionService(app.Configuration["FlowServerAddress"], app.Configuration["CommonSecret"] ?? "<SSO_COMMON_SECRET>", new ApiMessageService());

        app.Use(async (context, next) =>
        {
            try
            {
                await next();
            }
            catch (SessionServiceException e)
            {
                var message = JsonConvert.SerializeObject(new { RootComponent = "Portal2SessionService", Reason = e.Reason, DetailedText = e.Message, TechnicalInfo = "", ErrorCode = (int)e.Status });
                context.Response.StatusCode = (int)e.Status;
                await context.Response.WriteAsJsonAsync(new { ResponseStatus = new { ErrorCode = e.Reason, Message = message } });
            }
        });

        app.MapPost("/api/login", async (HttpRequest r) => await service.LogIn(r, await Body(r)));
        app.MapPost("/api/loginWithIdToken", async (HttpRequest r) => await service.LogInWithIdToken(r, await Body(r)));
        app.MapGet("/api/restoreSession", async (HttpRequest r) => await service.Restore(r, null));
        app.MapPost("/api/joinSession", async (HttpRequest r) => await service.Restore(r, (await Body(r))["userName"]?.ToString()));
        app.MapPost("/api/updateOidcTokens", async (HttpRequest r) => { service.UpdateTokens(r, await Body(r)); return Results.NoContent(); });
        app.MapGet("/api/logout", async (HttpRequest r) => { await service.LogOut(r); return Results.NoContent(); });
        app.MapGet("/api/takeBackSitting", async (HttpRequest r) => { await service.Flow<bool?>(r, "TakeSession"); return Results.NoContent(); });
        app.MapGet("/api/sessions", async (HttpRequest r) => Results.Text(await service.EncryptedSession(r), "text/plain"));
        app.MapPost("/api/credentials", async (HttpRequest r) => await service.Credentials((await Body(r))["user"]?.ToString()));
        app.MapGet("/api/plugins/inboxes/{inboxIdentity}", async (HttpRequest r, string inboxIdentity) => await service.Inbox(r, inboxIdentity));
        app.MapPost("/api/takeJob", async (HttpRequest r) => await service.TakeJob(r, (await Body(r))["HandoverIdentity"]?.ToString()));
        app.MapGet("/api/resume/{executionIdentity}", async (HttpRequest r, string executionIdentity) => await service.Resume(r, executionIdentity));
        app.MapPost("/api/getWorkflowHeaders", async (HttpRequest r) => await service.StartWorkflows(r, (await Body(r))["data"]?.ToObject<List<string>>() ?? new()));
        app.MapPost("/api/cancel", async (HttpRequest r) => { await service.Flow<JObject>(r, "CancelExecution", new() { ["EXECUTION_ID"] = (await Body(r))["data"]?.ToString() }); return Results.NoContent(); });
        app.MapPost("/api/workflows/workflowExecution", async (HttpRequest r) => await service.ExecuteWorkflow(r, await Body(r)));
        app.MapPost("/api/dataSources/execution", async (HttpRequest r) => await service.Query(r, await Body(r), paged: false, headersOnly: false));
        app.MapPost("/api/dataSources/pagination/execution", async (HttpRequest r) => await service.Query(r, await Body(r), paged: true, headersOnly: false));
        app.MapPost("/api/dataSources/headers", async (HttpRequest r) => await service.Query(r, await Body(r), paged: false, headersOnly: true));
        return app;
    }

    private static async Task<JObject> Body(HttpRequest request)
    {
        var text = await new StreamReader(request.Body).ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
    }
}

public class SessionServiceException(HttpStatusCode status, string reason, string message) : Exception(message)
{
    public HttpStatusCode Status { get; } = status;
    public string Reason { get; } = reason;
}

public class PortalSession
{
    public Guid SittingKey { get; set; }
    public Guid SessionKey { get; set; }
    public string Login { get; set; }
    public string FullName { get; set; }
    public string Language { get; set; }
    public string Culture { get; set; }
    public string AccessLevel { get; set; }
    public List<string> Roles { get; set; }
    public JToken ExternalCredentials { get; set; }
    public string AccessToken { get; set; }
    public string IdToken { get; set; }
    public string RefreshToken { get; set; }

    /// <summary>The Session reply Portal2 reads.</summary>
    public object Reply() => new { SessionKey, SittingKey, UserName = FullName, User = Login, Culture = Culture ?? "", LanguageCode = Language, AccessLevel };
}

/// <summary>
/// The sessions this service opened, keyed by sitting, and the calls it makes to the Flow server.
/// </summary>
public class SessionService(string flowServerAddress, string commonSecret, IApiMessageService apiMessageService)
{
    private readonly HttpClient http = new();
    private readonly ConcurrentDictionary<Guid, PortalSession> sessions = new();

    private static string Header(HttpRequest request, string name) => request.Headers.TryGetValue(name, out var value) ? value.ToString() : null;

    /// <summary>
    /// Calls the Flow server with the request's sitting and session keys (and any further query
    /// parameters); a failure becomes an error reply: 401 for a sitting that is not valid, 403 for
    /// refused credentials or access, 500 otherwise.
    /// </summary>
    public async Task<T> Flow<T>(HttpRequest request, string apiMethod, Dictionary<string, string> query = null, object body = null)
    {
        query ??= new();
        if (request != null)
        {
            query.TryAdd("SITTING_KEY", Header(request, "SITTING_KEY"));
            query.TryAdd("SESSION_KEY", Header(request, "SESSION_KEY"));
        }
        var url = $"{flowServerAddress.TrimEnd('/')}/{apiMethod}?" + string.Join("&", query.Where(p => p.Value != null).Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value)}"));
        var reply = await http.PostAsync(url, new StringContent(body == null ? "" : JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json"));
        var response = JObject.Parse(await reply.Content.ReadAsStringAsync());
        if (response["IsSuccess"]?.Value<bool>() == true)
        {
            return response["Result"].ToObject<T>();
        }
        var reason = response["Failure"]?["Reason"]?.ToObject<int>() ?? 0;
        // FlowServerFailureReason: 2 InvalidUserNameOrPassword, 3 AccessDenied, 4 InactiveSitting, 5 InvalidSitting,
        // 22 InvalidAuthenticatorToken, 42 InvalidCommonSecret, 45 AuthorizationFailed.
        var status = reason is 4 or 5 or 45 ? HttpStatusCode.Unauthorized : reason is 2 or 3 or 22 or 42 ? HttpStatusCode.Forbidden : HttpStatusCode.InternalServerError;
        throw new SessionServiceException(status, $"FlowServer{reason}", response["Failure"]?["DetailText"]?.ToString() ?? "The Flow server failed.");
    }

    private PortalSession Keep(JObject shared, string language, JToken externalCredentials)
    {
        var session = new PortalSession
        {
            SittingKey = shared["SittingKey"].ToObject<Guid>(),
            SessionKey = shared["SessionKey"].ToObject<Guid>(),
            Login = shared["Login"]?.ToString(),
            FullName = shared["UserFullName"]?.ToString(),
            Language = string.IsNullOrEmpty(language) ? shared["LanguageCode"]?.ToString() : language,
            Culture = shared["Culture"]?.ToString(),
            AccessLevel = ((AccessLevel)shared["AccessLevel"].ToObject<int>()).ToString(),
            Roles = shared["Roles"]?.ToObject<List<string>>() ?? new(),
            ExternalCredentials = externalCredentials ?? new JArray()
        };
        sessions[session.SittingKey] = session;
        return session;
    }

    private enum AccessLevel { Work, AdministerWorkflows, AdministerBasicData }

    public async Task<object> LogIn(HttpRequest request, JObject user)
    {
        var shared = await Flow<JObject>(null, "LogIn",
            new() { ["USER_NAME"] = user["userName"]?.ToString(), ["DEVICE_ID"] = Header(request, "DEVICE_ID"), ["OPERATING_SYSTEM"] = "Portal" },
            new { FlowPassword = user["password"]?.ToString(), BearerToken = user["bearerToken"]?.ToString(), ExternalCredentialInfos = user["externalCredentials"] });
        return Keep(shared, user["language"]?.ToString(), user["externalCredentials"]).Reply();
    }

    public async Task<object> LogInWithIdToken(HttpRequest request, JObject openId)
    {
        var shared = await Flow<JObject>(null, "LogInWithOpenid",
            new() { ["DEVICE_ID"] = Header(request, "DEVICE_ID"), ["OPERATING_SYSTEM"] = "Portal" }, new { IdToken = openId["idToken"]?.ToString() });
        var session = Keep(shared, openId["language"]?.ToString(), openId["externalCredentials"]);
        session.IdToken = openId["idToken"]?.ToString();
        session.AccessToken = openId["accessToken"]?.ToString();
        session.RefreshToken = openId["refreshToken"]?.ToString();
        return session.Reply();
    }

    /// <summary>
    /// Restores (or, with a user name, joins) the request's sitting: the Flow server must still hold
    /// it, and a join must name the sitting's own user.
    /// </summary>
    public async Task<object> Restore(HttpRequest request, string joiningUser)
    {
        var shared = await Flow<JObject>(request, "RestoreSession");
        if (joiningUser != null && !string.Equals(joiningUser, shared["Login"]?.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            throw new SessionServiceException(HttpStatusCode.Forbidden, "JoinRefused", $"The sitting does not belong to {joiningUser}.");
        }
        var known = sessions.TryGetValue(shared["SittingKey"].ToObject<Guid>(), out var kept) ? kept : null;
        var session = Keep(shared, Header(request, "Language") ?? known?.Language, known?.ExternalCredentials);
        session.AccessToken = known?.AccessToken;
        return session.Reply();
    }

    public void UpdateTokens(HttpRequest request, JObject tokens)
    {
        var session = Known(request);
        session.IdToken = tokens["idToken"]?.ToString();
        session.AccessToken = tokens["accessToken"]?.ToString();
        session.RefreshToken = tokens["refreshToken"]?.ToString();
    }

    public async Task LogOut(HttpRequest request)
    {
        await Flow<string>(request, "LogOut");
        sessions.TryRemove(Known(request).SittingKey, out _);
    }

    private PortalSession Known(HttpRequest request) =>
        Guid.TryParse(Header(request, "SITTING_KEY"), out var sittingKey) && sessions.TryGetValue(sittingKey, out var session)
            ? session
            : throw new SessionServiceException(HttpStatusCode.Unauthorized, "UnknownSession", "No session for this sitting.");

    /// <summary>
    /// The session as Portal2 caches it (roles, administrator flag, external credentials, access
    /// token), encrypted; the sitting is checked on the Flow server first.
    /// </summary>
    public async Task<string> EncryptedSession(HttpRequest request)
    {
        await Flow<string>(request, "ValidateSitting");
        var session = Known(request);
        var baseSession = new { session.Roles, IsAdmin = session.AccessLevel != nameof(AccessLevel.Work), session.ExternalCredentials, session.AccessToken };
        return apiMessageService.Encrypt(JsonConvert.SerializeObject(baseSession));
    }

    public async Task<IResult> Credentials(string user) =>
        Results.Content((await Flow<JObject>(null, "GetExternalCredentialsInfo", new() { ["USER_NAME"] = user, ["CLIENT_TYPE"] = "Portal" })).ToString(), "application/json");

    private static object Header(JObject job) => new { Identity = job["WorkflowIdentity"]?.ToString(), Title = job["Title"]?.ToString() };

    public async Task<object> Inbox(HttpRequest request, string inboxIdentity)
    {
        var jobs = await Flow<List<JObject>>(request, "GetAvailableExecutions", new() { ["WORKFLOW_IDENTITY"] = inboxIdentity });
        return new
        {
            Identifier = Guid.TryParse(inboxIdentity, out var id) ? id : Guid.Empty,
            Title = jobs.FirstOrDefault()?["Title"]?.ToString(),
            WebExecutionInfos = jobs.Select(j => new { Identifier = j["Identifier"]?.ToString(), Title = j["Title"]?.ToString(), LastAccessed = j["LastAccessed"]?.ToObject<DateTime>(), WorkflowHeader = Header(j) })
        };
    }

    public async Task<object> TakeJob(HttpRequest request, string handoverIdentity)
    {
        var job = await Flow<JObject>(request, "PickUpExecution", new() { ["HANDOVER_ID"] = handoverIdentity });
        return new { JobIdentity = job["Identifier"]?.ToString(), WorkflowHeader = Header(job) };
    }

    public async Task<object> Resume(HttpRequest request, string executionIdentity)
    {
        var job = await Flow<JObject>(request, "JoinExecutionTracks", new() { ["EXECUTION_ID"] = executionIdentity });
        var status = job["Status"]?.ToString();
        return new
        {
            JobIdentity = job["Identifier"]?.ToString(), CanCancel = status == "Running", CanMoveForward = status == "Running",
            IsCompleted = status == "Completed", IsOnHold = status == "OnHold", LinkedWorkflowIdentity = job["WorkflowIdentity"]?.ToString()
        };
    }

    private async Task<object> Start(HttpRequest request, string workflowIdentity, JToken startParameters)
    {
        var job = await Flow<JObject>(request, "PortalExecutionRunWorkflow", new() { ["WORKFLOW_IDENTITY"] = workflowIdentity }, startParameters ?? new JObject());
        return new { JobIdentity = job["Identifier"]?.ToString(), WorkflowHeader = Header(job) };
    }

    public async Task<List<object>> StartWorkflows(HttpRequest request, List<string> workflowIds)
    {
        var started = new List<object>();
        foreach (var workflowId in workflowIds)
        {
            started.Add(await Start(request, workflowId, null));
        }
        return started;
    }

    public Task<object> ExecuteWorkflow(HttpRequest request, JObject model) =>
        Start(request, model["workflowId"]?.ToString() ?? (model["data"] as JObject)?["workflowIdentity"]?.ToString(), (model["data"] as JObject)?["startParameters"]);

    /// <summary>
    /// Runs a query data source: the request comes encrypted in SecretData.Data; the SQL runs on the
    /// connector's SQLite database, sorted by the Sort predicates and, when paged, cut to the page
    /// (StartIndex, PageSize) with the total row count.
    /// </summary>
    public async Task<object> Query(HttpRequest request, JObject secretData, bool paged, bool headersOnly)
    {
        Known(request);
        var execution = JObject.Parse(apiMessageService.Decrypt(secretData["data"]?.ToString() ?? secretData["Data"]?.ToString()));
        var connector = await Flow<JObject>(request, "PortalConnectorsGetDatabaseConnectorByName",
            new() { ["CONNECTOR_NAME"] = execution["ConnectorName"]?.ToString(), ["SECRET_TOKEN"] = commonSecret });
        var sql = $"SELECT * FROM ({execution["Query"]})";
        // SortPredicateDto: Code and Order (0 none, 1 asc, 2 desc).
        var sort = (execution["Sort"] as JArray ?? new JArray()).Where(s => s["Order"]?.ToString() is "1" or "2" or "asc" or "desc")
            .Select(s => $"\"{s["Code"]?.ToString().Replace("\"", "\"\"")}\" {(s["Order"]?.ToString() is "2" or "desc" ? "DESC" : "ASC")}").ToList();
        if (sort.Count > 0) sql += " ORDER BY " + string.Join(", ", sort);
        if (headersOnly) sql += " LIMIT 0";
        else if (paged && execution["PageSize"]?.ToObject<int>() > 0) sql += $" LIMIT {execution["PageSize"].ToObject<int>()} OFFSET {execution["StartIndex"]?.ToObject<int>() ?? 0}";

        using var connection = new SqliteConnection(connector["Configuration"]?["connectionString"]?.ToString());
        connection.Open();
        var result = new { Headers = new List<object>(), Rows = new List<Dictionary<string, object>>(), Groups = new List<object>(), Total = 0 };
        using (var reader = new SqliteCommand(sql, connection).ExecuteReader())
        {
            for (var i = 0; i < reader.FieldCount; i++)
            {
                result.Headers.Add(new { ColumnCode = reader.GetName(i), ColumnDescription = reader.GetName(i), NativeType = reader.GetDataTypeName(i) });
            }
            while (reader.Read())
            {
                result.Rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
            }
        }
        if (!paged) return new { result.Headers, result.Rows, result.Groups };
        var total = Convert.ToInt32(new SqliteCommand($"SELECT COUNT(*) FROM ({execution["Query"]})", connection).ExecuteScalar());
        return result with { Total = total };
    }
}
