// The Flow server's side of the legacy Android client (086): its REST calls under /api/... with JSON
// bodies. The environments of --Environments (comma separated, default Production), each offering the
// language codes of --LegacyLanguages (comma separated, default en).
using Newtonsoft.Json;

public static class LegacyClientApi
{
    public static void MapLegacyClient(this WebApplication app)
    {
        var configuration = app.Configuration;
        var environments = (configuration["Environments"] ?? "Production").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        var languages = (configuration["LegacyLanguages"] ?? "en").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        app.MapGet("/api/Environments/GetInfo2", () => Results.Text(JsonConvert.SerializeObject(environments.Select((name, i) =>
            new { Guid = EnvironmentGuid(name), Id = i + 1, Name = name, LanguageCodes = languages })), "application/json"));
    }

    private static Guid EnvironmentGuid(string name) => new(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(name)));
}
