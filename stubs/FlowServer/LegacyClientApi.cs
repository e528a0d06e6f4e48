// The Flow server's side of the legacy Android client (086): its REST calls under /api/... with JSON
// bodies. The environments of --Environments (comma separated, default Production), each offering the
// language codes of --LegacyLanguages (comma separated, default en); the users of the stand-in log in with
// their Flow credential (a wrong password answers 500 with an ExceptionMessage, as the client reads it);
// calls after the log-in carry the session's token in the Token header. The workflows published to it are the
// files `*.json` in the folder --LegacyWorkflows, each in the client's own workflow JSON (Guid, Name by language,
// Steps with their `$type`, Targets); the file's name is the workflow's path. --LegacyOffline (comma separated paths)
// names the workflows offered offline.
// Workflow tasks (a machine step's connector call, sent when it runs or, from offline, when the client is
// online again): /api/WorkflowTask/Begin keeps the task as sent, End answers its result (the connector work here
// hands the task's arguments back as one record), Wait answers once it is begun, Cancel and RemoveExecution drop
// them; GetPrefetchedData answers no prefetched results (no workflow here names any).
using System.Collections.Concurrent;
using Newtonsoft.Json;

public static class LegacyClientApi
{
    public static void MapLegacyClient(this WebApplication app)
    {
        var configuration = app.Configuration;
        var environments = (configuration["Environments"] ?? "Production").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        var languages = (configuration["LegacyLanguages"] ?? "en").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        app.MapGet("/api/Environments/GetInfo2", () => Json(environments.Select((name, i) =>
            new { Guid = EnvironmentGuid(name), Id = i + 1, Name = name, LanguageCodes = languages })));
        var server = app.Services.GetRequiredService<FlowServerState>();
        var offline = (configuration["LegacyOffline"] ?? "").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        var tokens = new ConcurrentDictionary<Guid, string>();
        app.MapGet("/api/Authentication/GetCredentials2", (string userName, string environment) =>
            server.IsLegacyUser(userName) && environments.Contains(environment)
                ? Json(new[] { new { Domain = "Flow", UserName = userName, Password = (string)null } })
                : Refuse("Unknown user or environment."));
        app.MapPost("/api/Authentication/Authenticate2", async (HttpContext context, string userName, string environment, string languageCode) =>
        {
            var credentials = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(await new StreamReader(context.Request.Body).ReadToEndAsync());
            var flow = credentials?.FirstOrDefault(c => c.GetValueOrDefault("Domain") == "Flow");
            if (!environments.Contains(environment) || !server.IsLegacyPassword(userName, flow?.GetValueOrDefault("Password")))
                return Refuse("Invalid user name or password.");
            var token = Guid.NewGuid();
            tokens[token] = userName;
            return Json(new { Token = token, Environment = environment, UserName = userName, Language = languageCode, SystemUsers = new Dictionary<string, string>() });
        });
        IResult Signed(HttpContext context, Func<IResult> answer) =>
            Guid.TryParse(context.Request.Headers["Token"], out var token) && tokens.ContainsKey(token) ? answer() : Refuse("The session token is not valid.");
        app.MapGet("/api/Workflows/GetGuids2", (HttpContext context) => Signed(context, () => Json(Workflows(configuration).Select(w => w.Guid))));
        app.MapGet("/api/Workflows/GetInfo2", (HttpContext context) => Signed(context, () => Json(Workflows(configuration).Select(w => new
            { w.Guid, Title = w.Name, Path = w.Path, Category = "", Description = "", StartParameters = Array.Empty<string>(),
              SupportsOfflineMode = offline.Contains(w.Path) }))));
        app.MapGet("/api/Workflows/GetSingle2", (HttpContext context, Guid workflowGuid) => Signed(context, () =>
            Workflows(configuration).FirstOrDefault(w => w.Guid == workflowGuid) is { } w ? Results.Text(w.Json, "application/json") : Results.NotFound()));
        app.MapGet("/api/WorkflowTask/GetPrefetchedData", (HttpContext context, Guid workflowGuid) => Signed(context, () => Json(new Dictionary<string, object>())));
        app.MapPost("/api/WorkflowTask/Begin", async (HttpContext context) =>
        {
            var task = Newtonsoft.Json.Linq.JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
            return Signed(context, () => { server.LegacyTasks[(Guid)task["Guid"]] = task; return Json(null); });
        });
        app.MapGet("/api/WorkflowTask/End", (HttpContext context, Guid workflowTaskGuid) => Signed(context, () =>
            server.LegacyTasks.TryGetValue(workflowTaskGuid, out var task) ? Json(new { Trinket = new Dictionary<string, object>
            {
                ["$type"] = "ElbeRix.Connector.Data.RecordTrinket",
                // the arguments' values (WorkflowTrinkets as the client writes them: nodes of Key/Value proxies)
                ["Trinkets"] = task.SelectTokens("Arguments.JsonNodes[*].TempTrinkets[*]").Select(a => new { Key = (string)a["Key"], Value = a["Value"]["Trinket"] ?? a["Value"] }).ToList(),
            } }) : Refuse("Unknown workflow task.")));
        app.MapGet("/api/WorkflowTask/Wait", (HttpContext context, Guid workflowTaskGuid) => Signed(context, () =>
            server.LegacyTasks.ContainsKey(workflowTaskGuid) ? Json(null) : Refuse("Unknown workflow task.")));
        app.MapGet("/api/WorkflowTask/Cancel", (HttpContext context, Guid workflowTaskGuid) => Signed(context, () => Json(server.LegacyTasks.TryRemove(workflowTaskGuid, out _))));
        app.MapGet("/api/WorkflowTask/RemoveExecution", (HttpContext context, Guid executionGuid) => Signed(context, () =>
            Json(server.LegacyTasks.Where(t => (Guid)t.Value["ExecutionGuid"] == executionGuid).Count(t => server.LegacyTasks.TryRemove(t.Key, out _)))));
    }

    private static IEnumerable<(Guid Guid, string Name, string Path, string Json)> Workflows(IConfiguration configuration) =>
        configuration["LegacyWorkflows"] is { } folder && Directory.Exists(folder)
            ? Directory.GetFiles(folder, "*.json").Select(file => (File.ReadAllText(file), System.IO.Path.GetFileNameWithoutExtension(file))).Select(f =>
            {
                var workflow = Newtonsoft.Json.Linq.JObject.Parse(f.Item1);
                return ((Guid)workflow["Guid"], (string)workflow["Name"]?.First?.First, f.Item2, f.Item1);
            })
            : [];

    private static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");
    private static IResult Refuse(string message) => Results.Text(JsonConvert.SerializeObject(new { ExceptionMessage = message }), "application/json", statusCode: 500);

    private static Guid EnvironmentGuid(string name) => new(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(name)));
}

public partial class FlowServerState
{
    /// <summary>The workflow tasks the legacy client sent, by their Guid, as sent.</summary>
    public ConcurrentDictionary<Guid, Newtonsoft.Json.Linq.JObject> LegacyTasks { get; } = new();
    public bool IsLegacyUser(string login) => FindUser(login) != null;
    public bool IsLegacyPassword(string login, string password) => FindUser(login) is { } user && user.Password == password;
}
