// Stand-in for the Flow server (part of stubs/FlowServer): the admin client's (085) environment calls —
// languages (those GetServerInfo reports), the licence, branding themes and logo, menu configurations and
// monitoring. The licence is the FlowHome service's to give: each licence call asks FlowHome
// (--FlowHomeAddress, e.g. the stubs/FlowHome stand-in) through 018's LicenseDownloader, and reports its
// refusal. The stand-in holds no licence and makes none.
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Home.Client.License;
using ElbeRix.Framework;
using Elberix.FlowHome.Flow.Contract.License;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;

public partial class FlowServerState
{
    private List<SharedLanguage> languages;

    private object HandleAdminEnvironment(string apiMethod, FlowCall call) => apiMethod switch
    {
        "BasicAdminGetLanguages" => WithAdmin(call, _ => Ok(ServerLanguages())),
        "BasicAdminSaveLanguage" => WithAdmin(call, _ => call.Read<SharedLanguage>() is { Code.Length: > 0 } language
            ? Done(() => languages = ServerLanguages().Where(l => !Same(l.Code, language.Code)).Append(language).ToList()) : Refuse(FlowServerFailureReason.DetailText, "A language needs a code.")),
        "BasicAdminRemoveLanguage" => WithAdmin(call, _ => Done(() => languages = ServerLanguages().Where(l => !Same(l.Code, call["LANGUAGE_CODE"])).ToList())),
        "EnvInfoGetServerLicenseInfo" or "EnvironmentGetLicenceInfo" or "EnvironmentGetLicenceFiles" => WithAdmin(call, _ => Refuse(FlowServerFailureReason.InvalidServerLicense, LicenceRefusal(call))),
        "EnvironmentUpdateLicenceFile" => WithAdmin(call, _ => Refuse(FlowServerFailureReason.InvalidServerLicense, LicenceRefusal(call))),
        "EnvironmentCheckLicense" => WithAdmin(call, _ => Ok(new List<SharedLicenseViolation> { new() { Severity = 2, Message = LicenceRefusal(call) } })),
        "EnvironmentGetFlowHomeInfo" => WithAdmin(call, _ => Ok(new SharedFlowHomeInfo
        {
            FlowHomeAddress = configuration["FlowHomeAddress"], FlowServerPath = FlowServerPath, ServerTime = DateTime.Now, FlowServerVersion = ServerVersion
        })),
        "BrandingGetThemes" => WithAdmin(call, _ => Ok(Store("Themes"))),
        "BrandingSaveTheme" => WithAdmin(call, _ => SaveTheme(call.Read<SharedTheme>())),
        "BrandingDeleteTheme" => WithAdmin(call, _ => WithTheme(call["THEME_IDENTITY"], theme => (bool)theme["IsDefault"]
            ? Refuse(FlowServerFailureReason.UnableToDeleteDefaultTheme, $"'{theme["Name"]}' is the default theme.")
            : (bool)theme["IsActive"] ? Refuse(FlowServerFailureReason.UnableToDeleteActiveTheme, $"'{theme["Name"]}' is the active theme.")
            : Done(() => Remove("Themes", t => t["Identifier"].ToString() == theme["Identifier"].ToString())))),
        "BrandingActivateTheme" => WithAdmin(call, _ => WithTheme(call["THEME_IDENTITY"], theme => Done(() =>
        {
            foreach (var t in Store("Themes")) t["IsActive"] = t["Identifier"].ToString() == theme["Identifier"].ToString();
        }))),
        "BrandingSaveLogo" => WithAdmin(call, _ => Done(() => settings["Logo"] = call.Read<JObject>())),
        "BrandingGetLogo" => WithAdmin(call, _ => Ok(Setting("Logo") ?? new JObject())),
        "BrandingDeleteLogo" => WithAdmin(call, _ => Done(() => settings.TryRemove("Logo", out var _))),
        "MenuConfigGetMenuConfigurations" => WithAdmin(call, _ => Ok(Store("Menus"))),
        "MenuConfigGetMenuConfiguration" => WithAdmin(call, _ => Store("Menus").FirstOrDefault(m => ParseGuid((string)m["Identifier"]) == ParseGuid(call["MENU_CONFIG_ID"])) is { } menu
            ? Ok(menu) : Refuse(FlowServerFailureReason.DetailText, $"No menu '{call["MENU_CONFIG_ID"]}'.")),
        "MenuConfigSaveMenuConfiguration" => WithAdmin(call, _ => call.Read<JObject>() is { } menu ? Put("Menus", WithIdentifier(menu), "Identifier") : Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")),
        "MenuConfigRemoveMenuConfiguration" => WithAdmin(call, _ => Done(() => Remove("Menus", m => ParseGuid((string)m["Identifier"]) == ParseGuid(call["MENU_CONFIG_ID"])))),
        "MonitoringGetConcurrentSessions" => WithAdmin(call, _ => Ok(sittings.Values.Select(s => new SharedConcurrentSession { LoggedUser = s.Login, SessionKey = s.SessionKey }).ToList())),
        "PortalMonitoringGetLoginsForReassigning" => WithAdmin(call, _ => Ok(users.ToList().ToDictionary(u => u.Login, u => u.FullName ?? u.Login))),
        "MonitoringIsUserAllowedForTask" => WithAdmin(call, _ => Ok<bool?>(FindUser(call["USER_NAME"]) is { } user && (ProfileOf(user).Active))),
        "MonitoringReassignTask" => WithAdmin(call, _ => executions.TryGetValue(ParseGuid(call["EXECUTION_ID"]), out var execution) && FindUser(call["USER_NAME"]) is { } user
            ? Ok(execution.Login = user.Login) : Refuse(FlowServerFailureReason.DetailText, $"No task '{call["EXECUTION_ID"]}' or user '{call["USER_NAME"]}'.")),
        "MonitoringRemoveTask" => WithAdmin(call, _ => executions.TryRemove(ParseGuid(call["EXECUTION_ID"]), out var removed)
            ? Ok(removed.HandoverIdentity.ToString()) : Refuse(FlowServerFailureReason.DetailText, $"No task '{call["EXECUTION_ID"]}'.")),
        _ => null
    };

    /// <summary>The languages GetServerInfo reports: --Languages (default en,de) until the admin client changes them.</summary>
    private List<SharedLanguage> ServerLanguages() =>
        (languages ??= (configuration["Languages"] ?? "en,de").Split(',').Select(code => new SharedLanguage(code.Trim(), code.Trim())).ToList()).ToList();

    private string FlowServerPath => configuration[Microsoft.AspNetCore.Hosting.WebHostDefaults.ContentRootKey] ?? AppContext.BaseDirectory;

    private static SharedAssemblyVersion ServerVersion => typeof(FlowServerState).Assembly.GetName().Version is { } v
        ? new SharedAssemblyVersion { Major = v.Major, Minor = v.Minor, Build = v.Build, Revision = v.Revision } : new SharedAssemblyVersion();

    /// <summary>
    /// Asks FlowHome for this server's licence, as a Flow server does, and answers why there is none:
    /// FlowHome's refusal, or that no FlowHome address is set.
    /// </summary>
    private string LicenceRefusal(FlowCall call)
    {
        var flowHome = configuration["FlowHomeAddress"];
        if (string.IsNullOrEmpty(flowHome))
        {
            return "No licence: the Flow server stand-in has no FlowHome address (--FlowHomeAddress) to ask.";
        }
        var version = ServerVersion;
        var result = new LicenseDownloader(NullLogger.Instance).DownloadLicense(flowHome, FlowServerPath,
            new NcAssemblyVersion { Major = version.Major, Minor = version.Minor, Build = version.Build, Revision = version.Revision },
            new LicenseFileReadResult(""), new LicenseFileReadResult(""), DateTime.UtcNow);
        return result.LicenseGenerateErrorOrNull ?? "No licence: FlowHome answered, but the Flow server stand-in takes no licence.";
    }

    private object WithTheme(string identity, Func<JObject, object> then) =>
        Store("Themes").FirstOrDefault(t => ParseGuid((string)t["Identifier"]) == ParseGuid(identity)) is { } theme
            ? then(theme) : Refuse(FlowServerFailureReason.DetailText, $"No theme '{identity}'.");

    private static JObject WithIdentifier(JObject item)
    {
        if (ParseGuid((string)item["Identifier"]) == Guid.Empty) item["Identifier"] = Guid.NewGuid();
        return item;
    }

    /// <summary>The default theme keeps its colours; the first theme saved is the default and active one.</summary>
    private object SaveTheme(SharedTheme theme)
    {
        if (theme == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        var themes = Store("Themes");
        var stored = themes.FirstOrDefault(t => ParseGuid((string)t["Identifier"]) == theme.Identifier);
        if (stored != null && (bool)stored["IsDefault"] && JObject.FromObject(theme)["ColorHexCodes"].ToString() != stored["ColorHexCodes"].ToString())
        {
            return Refuse(FlowServerFailureReason.UnableToChangeDefaultTheme, $"'{stored["Name"]}' is the default theme.");
        }
        theme.IsDefault = stored != null ? (bool)stored["IsDefault"] : themes.Count == 0;
        theme.IsActive = stored != null ? (bool)stored["IsActive"] : themes.Count == 0;
        return Put("Themes", WithIdentifier(JObject.FromObject(theme)), "Identifier");
    }
}
