// The Flow server's side of the legacy Android client (086): its REST calls under /api/... with JSON
// bodies. The environments of --Environments (comma separated, default Production), each offering the
// language codes of --LegacyLanguages (comma separated, default en); the users of the stand-in log in with
// their Flow credential (a wrong password answers 500 with an ExceptionMessage, as the client reads it);
// calls after the log-in carry the session's token in the Token header. No workflows are published to it.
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
        app.MapGet("/api/Workflows/GetGuids2", (HttpContext context) => Signed(context, () => Json(Array.Empty<Guid>())));
        app.MapGet("/api/Workflows/GetInfo2", (HttpContext context) => Signed(context, () => Json(Array.Empty<object>())));
    }

    private static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");
    private static IResult Refuse(string message) => Results.Text(JsonConvert.SerializeObject(new { ExceptionMessage = message }), "application/json", statusCode: 500);

    private static Guid EnvironmentGuid(string name) => new(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(name)));
}

public partial class FlowServerState
{
    public bool IsLegacyUser(string login) => FindUser(login) != null;
    public bool IsLegacyPassword(string login, string password) => FindUser(login) is { } user && user.Password == password;
}
