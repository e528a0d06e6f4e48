/*
 * Starts the FlowServer process from stubs and a portal web app under Mono's Xsp, then drives the
 * portal's JSON services over HTTP. `PortalFixture` starts Flow first, because a `Portal` needs
 * its address. It then builds and installs one portal, which every test in `PortalHostTests`
 * shares through xUnit's class fixture. So those tests see each other's tabs, translations and
 * workflows. `Installed` must run before authenticated calls: it adds the session headers to the
 * client's default headers. Some tests build their own fresh `Portal` to see a new installation.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Net48.Tests;

/// <summary>
/// One portal web app (123) as its start script runs it: Mono's ASP.NET through stubs/Xsp from an application folder of
/// its own (123's bin, Views and Global.asax linked, its web.config with a local.config naming the Flow server and data).
/// </summary>
public sealed class Portal : IDisposable
{
    /// <summary>
    /// This runs once at type initialisation and is reused by the fixture to locate the FlowServer
    /// build.
    /// </summary>
    public static readonly string Root = FindRoot();
    private readonly Process server;

    public Portal(string flowAddress)
    {
        // A unique temp folder per instance keeps the shared portal and the fresh ones in tests
        // from sharing configuration or data.
        var app = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-app-" + Guid.NewGuid())).FullName;
        // Symbolic links through `ln` let the app run the built output in place. `WaitForExit`
        // makes each link exist before Xsp starts.
        foreach (var part in new[] { "bin", "Views", "Global.asax" })
            Process.Start("ln", $"-s {Root}/123_ElbeRixPortalWeb/{part} {app}/{part}").WaitForExit();
        File.Copy($"{Root}/123_ElbeRixPortalWeb/web.config", $"{app}/web.config");
        File.WriteAllText($"{app}/local.config", $"<appSettings><add key=\"flowServerAddress\" value=\"{flowAddress}/\" />" +
            $"<add key=\"FlowServerAddress\" value=\"{flowAddress}/\" /><add key=\"PortalDataPath\" value=\"{app}/data\" /></appSettings>");
        // Port 0 lets the system pick a free loopback port. The listener is stopped so Xsp can
        // bind that port.
        var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The relative path bin/Xsp.exe resolves through the linked bin folder, because the
        // working directory is the app folder. Standard output is redirected so the loop below can
        // watch it.
        server = Process.Start(new ProcessStartInfo("mono", $"bin/Xsp.exe --root {app} --port {port}") { WorkingDirectory = app, UseShellExecute = false, RedirectStandardOutput = true });
        // This blocks until Xsp reports it is listening; earlier output lines are discarded.
        while (!server.StandardOutput.ReadLine().StartsWith("Listening on port"))
        {
        }
        // The base address ends in "/", so relative paths such as "login" resolve under the site
        // root.
        Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/"), Timeout = TimeSpan.FromMinutes(3) };
        // These headers go with every request from this client, login included.
        Client.DefaultRequestHeaders.Add("DEVICE_ID", "browser-1");
        Client.DefaultRequestHeaders.Add("Language", "en");
        Client.DefaultRequestHeaders.Add("User", "admin");
    }

    public HttpClient Client { get; }

    private static string FindRoot()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        // `TrimEnd` is needed because `GetDirectoryName("/a/b/")` gives "/a/b", while "/a/b" gives
        // "/a". So each pass climbs one level.
        while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        return root;
    }

    /// <summary>
    /// A null body sends no content. A string is sent as it stands, so "{}" stays literal. Any
    /// other object is serialised with `JToken.FromObject`.
    /// </summary>
    public async Task<HttpResponseMessage> Send(HttpMethod method, string path, object body = null) =>
        await Client.SendAsync(new HttpRequestMessage(method, path)
            { Content = body == null ? null : new StringContent(body as string ?? JToken.FromObject(body).ToString(), Encoding.UTF8, "application/json") });

    /// <summary>
    /// The assertion message is the response text, so a failure shows the server's answer. An empty
    /// body gives null instead of a parse error.
    /// </summary>
    public async Task<JToken> Json(HttpMethod method, string path, object body = null)
    {
        var response = await Send(method, path, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, text);
        return text.Length == 0 ? null : JToken.Parse(text);
    }

    /// <summary>Installs and migrates the database through the services, then logs in as admin.</summary>
    public async Task<Portal> Installed()
    {
        // The order is installation, then migration, then login. The returned keys become default
        // headers, so every later call is authenticated. Returning `this` lets `new
        // Portal(...).Installed()` chain.
        await Json(HttpMethod.Post, "installation", "{}");
        await Json(HttpMethod.Post, "migration", "{}");
        var session = await Json(HttpMethod.Post, "login", new { UserName = "admin", Password = "admin", Language = "en" });
        Client.DefaultRequestHeaders.Add("SESSION_KEY", (string)session["SessionKey"]);
        Client.DefaultRequestHeaders.Add("SITTING_KEY", (string)session["SittingKey"]);
        return this;
    }

    public void Dispose() => server.Kill();
}

/// <summary>The Flow server stand-in and one installed portal, shared by the tests of the web app.</summary>
public sealed class PortalFixture : IDisposable
{
    private readonly Process flow;

    public PortalFixture()
    {
        // the stand-in's menu (Stock) holds a workflow of its folder and that workflow's handover inbox
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-flow-" + Guid.NewGuid())).FullName;
        // This is an empty workflow written in packed JSON, named by its identity, into the folder
        // that FlowServer serves as its workflow folder.
        var relay = new FlowWorkflow("Relay", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        // The constructor cannot await, so the write is waited on synchronously.
        File.WriteAllText(Path.Combine(folder, relay.Identity + ".json"), packing.Writer.WriteManual(relay, packing).GetAwaiter().GetResult());
        // The same identity is passed as `--HandoverInboxes:{Inbox}=Relays`, so the inbox listing
        // should show this id with the title "Relays".
        Inbox = relay.Identity.ToString();
        // `--urls` with port 0 lets Kestrel choose a port. The real address is read from its
        // startup line below.
        flow = Process.Start(new ProcessStartInfo("dotnet", $"\"{Portal.Root}/stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll\" --urls http://127.0.0.1:0 " +
            $"--WorkflowFolder {folder} --MenuTitle Stock --HandoverInboxes:{Inbox}=Relays")
            { UseShellExecute = false, RedirectStandardOutput = true });
        string line;
        while (!(line = flow.StandardOutput.ReadLine()).Contains("Now listening on: "))
        {
        }
        FlowAddress = line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim();
        Portal = new Portal(FlowAddress).Installed().GetAwaiter().GetResult();
    }

    public string FlowAddress { get; }

    /// <summary>The identifier of the stand-in's handover inbox.</summary>
    public string Inbox { get; }

    public Portal Portal { get; }

    public void Dispose()
    {
        // The portal is stopped before the Flow server it calls.
        Portal.Dispose();
        flow.Kill();
    }
}

/// <summary>
/// xUnit builds one `PortalFixture` for this class and hands the same instance to each test.
/// </summary>
public class PortalHostTests(PortalFixture fixture) : IClassFixture<PortalFixture>
{
    private readonly Portal portal = fixture.Portal;

    [Fact]
    public async Task FirstStartInstallsAndMigratesTheDatabase()
    {
        // This portal is never installed. Asking the "Installation" and "Migration" pages installs
        // and migrates it, which changes the start page from "not installed" to "up to date".
        using var fresh = new Portal(fixture.FlowAddress);
        Assert.Contains("not installed", await fresh.Client.GetStringAsync(""));
        Assert.Contains("is installed", await fresh.Client.GetStringAsync("Installation"));
        Assert.Contains("is migrated", await fresh.Client.GetStringAsync("Migration"));
        Assert.Contains("up to date", await fresh.Client.GetStringAsync(""));
    }

    [Fact]
    public async Task LogsInAndOutAndRefusesAWrongPassword()
    {
        // A separate client, so the session headers added here and the logout below leave
        // `portal.Client` untouched.
        using var client = new HttpClient { BaseAddress = portal.Client.BaseAddress };
        client.DefaultRequestHeaders.Add("User", "admin");
        client.DefaultRequestHeaders.Add("DEVICE_ID", "browser-2");
        var login = new { UserName = "admin", Password = "wrong", Language = "en" };
        var refused = await client.PostAsync("login", new StringContent(JToken.FromObject(login).ToString(), Encoding.UTF8, "application/json"));
        Assert.Contains("Invalid user name or password", await refused.Content.ReadAsStringAsync());
        // `Replace` turns "Password":"wrong" into "admin". No other field of the login holds
        // "wrong".
        var session = JObject.Parse(await (await client.PostAsync("login", new StringContent(JToken.FromObject(login).ToString().Replace("wrong", "admin"), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
        client.DefaultRequestHeaders.Add("SESSION_KEY", (string)session["SessionKey"]);
        client.DefaultRequestHeaders.Add("SITTING_KEY", (string)session["SittingKey"]);
        Assert.True((await client.GetAsync("tabs")).IsSuccessStatusCode);
        Assert.True((await client.GetAsync("logout")).IsSuccessStatusCode);
        // The same session keys are refused once logged out.
        Assert.False((await client.GetAsync("tabs")).IsSuccessStatusCode);
    }

    private async Task<(int Tab, int Container)> Container()
    {
        // Builds the chain tab → section → portlet container. Each POST returns the new id, which
        // feeds the next request.
        var tab = (int)await portal.Json(HttpMethod.Post, "tab", new { Title = "Orders", InternalName = "orders", PortalId = 1, FlowRoles = new string[0] });
        var section = (int)await portal.Json(HttpMethod.Post, "section", new { TabId = tab });
        return (tab, (int)await portal.Json(HttpMethod.Post, "pc", new { SectionId = section, Title = "Overview", InternalName = "overview", Layout = "Row" }));
    }

    [Fact]
    public async Task EditsTabsSectionsContainersAndPortletsAndTheirOrderAndShowsThePage()
    {
        var (tab, container) = await Container();
        var first = await portal.Json(HttpMethod.Post, "portlet", new { PortletContainerId = container, Title = "Open", InternalName = "open", PortletType = "Html", Content = "<p>3</p>" });
        var second = await portal.Json(HttpMethod.Post, "portlet", new { PortletContainerId = container, Title = "Late", InternalName = "late", PortletType = "Html", Content = "<p>1</p>" });
        // Swapping the order gives "Late" (content <p>1</p>) `OrderId` 1 and "Open" (<p>3</p>)
        // `OrderId` 2. Sorting by `OrderId` below therefore yields <p>1</p> first.
        await portal.Json(HttpMethod.Post, "portletOrder", new { Order = new[] { new { Id = (int)second["Id"], OrderId = 1 }, new { Id = (int)first["Id"], OrderId = 2 } } });

        var portlets = (await portal.Json(HttpMethod.Get, $"tab/{tab}"))["Sections"][0]["PortletContainers"][0]["Portlets"];
        Assert.Equal(new[] { "<p>1</p>", "<p>3</p>" }, portlets.OrderBy(p => (int)p["OrderId"]).Select(p => (string)p["Content"]));
        // `tabViewer` is the rendered page, checked only for its portlet count.
        var page = await portal.Json(HttpMethod.Get, $"tabViewer/{tab}");
        Assert.Equal(2, page["Sections"][0]["PortletContainers"][0]["Portlets"].Count());
    }

    [Fact]
    public async Task ExportsThePortalAndImportsItIntoAFreshInstance()
    {
        await portal.Json(HttpMethod.Post, "tab", new { Title = "Exported", InternalName = "exported", PortalId = 1, FlowRoles = new string[0] });
        // Exports id 1, the `PortalId` the tabs are created under. `Value` holds the exported JSON
        // text.
        var export = (string)(await portal.Json(HttpMethod.Post, "export", new { Ids = new[] { 1 } }))["Value"];

        // The import target is a second installed portal with its own data folder.
        using var fresh = await new Portal(fixture.FlowAddress).Installed();
        var form = new MultipartFormDataContent();
        foreach (var field in new[] { ("add", "true"), ("connectors", "[]"), ("workflows", "[]"), ("parentId", "1"), ("importTranslations", "true") })
            form.Add(new StringContent(field.Item2), field.Item1);
        form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(export)), "file", "portal.json");
        // The raw text is checked because this call bypasses the `Json` helper.
        Assert.Contains("\"Imported\":true", await (await fresh.Client.PostAsync("import", form)).Content.ReadAsStringAsync());
        Assert.Contains("exported", (await fresh.Json(HttpMethod.Get, "tabs")).Select(t => (string)t["InternalName"]));
    }

    [Fact]
    public async Task TranslationsGoToExcelAndBackWithAChangedValue()
    {
        await portal.Json(HttpMethod.Post, "tab", new { Title = "Sales", InternalName = "sales", PortalId = 1, FlowRoles = new string[0] });
        // Synchronising runs before the export, which is then expected to contain a row whose
        // column 2 reads "Sales".
        await portal.Json(HttpMethod.Put, "synchronize/", "{}");
        var search = new[] { new { Key = "Language", Value = "de" } };
        // `Value` holds the workbook as base64.
        var excel = (string)(await portal.Json(HttpMethod.Post, "exportTranslations", new { Search = search }))["Value"];
        using var package = new ExcelPackage(new MemoryStream(Convert.FromBase64String(excel)));
        var sheet = package.Workbook.Worksheets.First();
        // Data rows start at row 3. `Range(3, End.Row - 2)` covers rows 3 through the last one;
        // for example, an `End.Row` of 10 gives rows 3 to 10. Column 1 holds the code, column 2
        // the original text and column 3 the translated value.
        var row = Enumerable.Range(3, sheet.Dimension.End.Row - 2).First(r => sheet.Cells[r, 2].Text == "Sales");
        sheet.Cells[row, 3].Value = "Vertrieb";
        var form = new MultipartFormDataContent { { new ByteArrayContent(package.GetAsByteArray()), "file", "de.xlsx" } };
        Assert.True((await portal.Client.PostAsync("importTranslations", form)).IsSuccessStatusCode);

        var translations = await portal.Json(HttpMethod.Post, "paginationTranslations", new { Take = 100, Search = search });
        Assert.Contains(translations["Translations"], t => (string)t["Code"] == sheet.Cells[row, 1].Text && (string)t["Value"] == "Vertrieb");
    }

    [Fact]
    public async Task ATranslationWhoseOriginalTextIsBlankInTheSheetIsImported()
    {
        await portal.Json(HttpMethod.Post, "tab", new { Code = Guid.NewGuid(), Title = "Returns", InternalName = "returns", PortalId = 1, FlowRoles = new string[0] });
        await portal.Json(HttpMethod.Put, "synchronize/", "{}");
        var search = new[] { new { Key = "Language", Value = "de" } };
        var excel = (string)(await portal.Json(HttpMethod.Post, "exportTranslations", new { Search = search }))["Value"];
        using var package = new ExcelPackage(new MemoryStream(Convert.FromBase64String(excel)));
        var sheet = package.Workbook.Worksheets.First();
        var row = Enumerable.Range(3, sheet.Dimension.End.Row - 2).First(r => sheet.Cells[r, 2].Text == "Returns");
        // the original text is only shown, not read back: a sheet may leave it blank
        sheet.Cells[row, 2].Value = null;
        sheet.Cells[row, 3].Value = "Rücksendungen";
        var form = new MultipartFormDataContent { { new ByteArrayContent(package.GetAsByteArray()), "file", "de.xlsx" } };
        Assert.True((await portal.Client.PostAsync("importTranslations", form)).IsSuccessStatusCode);

        var translations = await portal.Json(HttpMethod.Post, "paginationTranslations", new { Take = 1000, Search = search });
        Assert.Contains(translations["Translations"], t => (string)t["Code"] == sheet.Cells[row, 1].Text && (string)t["Value"] == "Rücksendungen");
    }

    [Fact]
    public async Task TheStartPageAskedWithoutItsSlashAndWithAQueryIsShown()
    {
        // The start page is asked for as "Home" with a query string.
        Assert.Contains("up to date", await portal.Client.GetStringAsync("Home?tab=1"));
    }

    [Fact]
    public async Task KeepsListsOfValuesAndGlobalVariablesAndRefusesATakenCode()
    {
        await portal.Json(HttpMethod.Put, "lov", new { Code = "colours", LovText = "Name", LovValue = "Id", DataSourceType = "Database", Query = new { Query = "select 1" } });
        await portal.Json(HttpMethod.Put, "globalVariable", new { Code = "threshold" });
        Assert.Contains("threshold", (await portal.Json(HttpMethod.Get, "globalVariable")).Select(g => (string)g["Code"]));
        // a validator answers true when the code is taken: the editor refuses it
        Assert.True((bool)await portal.Json(HttpMethod.Post, "lovCodeValidate", new { Value = "colours" }));
        Assert.True((bool)await portal.Json(HttpMethod.Post, "globalVariableCodeValidate", new { Value = "threshold" }));
        Assert.False((bool)await portal.Json(HttpMethod.Post, "lovCodeValidate", new { Value = "sizes" }));
    }

    [Fact]
    public async Task GivesAFlowRoleGroupItsTabs()
    {
        var tab = (int)await portal.Json(HttpMethod.Post, "tab", new { Title = "Stock", InternalName = "stock", PortalId = 1, FlowRoles = new string[0] });
        // Takes the path of the first role in the first group the FlowServer reports.
        var role = (string)(await portal.Json(HttpMethod.Get, "flowRole"))[0]["Roles"][0]["Path"];
        await portal.Json(HttpMethod.Post, "saveGroupTab", new { RolePath = role, TabIds = new[] { tab } });
        var tabs = await portal.Json(HttpMethod.Post, "groupTab", new { Path = role });
        // Only the tab saved for this role must come back selected.
        Assert.True((bool)tabs.Single(t => (int)t["Id"] == tab)["IsSelected"]);
    }

    [Fact]
    public async Task ListsWorkflowsMenusInboxesAndDataSourcesRunsAWorkflowAndExecutesAQuery()
    {
        var create = new FormUrlEncodedContent(new Dictionary<string, string> { ["Name"] = "Restock", ["WorkflowType"] = "Machine", ["WorkflowTemplate"] = "Crud" });
        // The create service answers with a quoted JSON string, so trimming the quotes leaves the
        // workflow id.
        var workflow = (await (await portal.Client.PostAsync("workflows/create", create)).Content.ReadAsStringAsync()).Trim('"');
        create = new FormUrlEncodedContent(new Dictionary<string, string> { ["Name"] = "Stock", ["WorkflowTemplate"] = "DataSource", ["OutputVariable"] = "rows" });
        var source = (await (await portal.Client.PostAsync("workflows/create", create)).Content.ReadAsStringAsync()).Trim('"');
        Assert.Contains(workflow, (await portal.Json(HttpMethod.Get, "machineWorkflows")).Select(w => (string)w["Id"]));
        Assert.Contains(source, (await portal.Json(HttpMethod.Get, "dataSourceWorkflows")).Select(w => (string)w["Id"]));
        // The true and false flags must include and exclude the data-source workflow respectively.
        Assert.Contains(source, (await portal.Json(HttpMethod.Get, "dataSourceWorkflows/true")).Select(w => (string)w["Id"]));
        Assert.DoesNotContain(source, (await portal.Json(HttpMethod.Get, "dataSourceWorkflows/false")).Select(w => (string)w["Id"]));
        // A single menu is expected, titled by the `--MenuTitle` argument the fixture passed.
        Assert.Equal("Stock", (string)(await portal.Json(HttpMethod.Get, "plugins/portalMenus")).Single()["Title"]);

        await portal.Json(HttpMethod.Post, "workflows/tableExecution", new { WorkflowIdentity = workflow, OperationInputData = new { item = "bolts" } });
        var inbox = (await portal.Json(HttpMethod.Get, "plugins/inboxes")).Single();
        Assert.Equal((fixture.Inbox, "Relays"), ((string)inbox["Id"], (string)inbox["Title"]));
        // `Query` creates its own data-source workflow. The result should echo the row filter, so
        // "bolts" comes back as the item.
        var result = await portal.Json(HttpMethod.Post, "plugins/queryExecution", await Query());
        Assert.Equal("bolts", (string)result["Rows"].Single()["item"]);
    }

    /// <summary>A query on a data-source workflow of the Flow server stand-in, which gives back the row filter as its one row.</summary>
    private async Task<object> Query(int portletId = 0)
    {
        // Each call creates a new "Parts" workflow, so each query runs against a workflow of its
        // own.
        var create = new FormUrlEncodedContent(new Dictionary<string, string> { ["Name"] = "Parts", ["WorkflowTemplate"] = "DataSource", ["OutputVariable"] = "rows" });
        var source = (await (await portal.Client.PostAsync("workflows/create", create)).Content.ReadAsStringAsync()).Trim('"');
        return new { PortletId = portletId, DataSourceType = "Workflow", WorkflowId = source, OutputVariable = "rows", PageSize = 10, PageNumber = 1,
            RowFilter = new { item = "bolts" }, CurrentUICulture = "en-US", Groups = new object[0] };
    }

    [Fact]
    public async Task HtmlAndRecordViewPortletsShowTheirDataSourceRows()
    {
        var html = await portal.Json(HttpMethod.Post, "plugins/htmlData", await Query());
        Assert.Contains(html["Rows"][0]["Details"], d => (string)d["Name"] == "item" && (string)d["Value"] == "bolts");
        Assert.Equal(1, (int)(await portal.Json(HttpMethod.Post, "plugins/recordView", await Query()))["Total"]);
    }

    [Fact]
    public async Task AnHtmlPortletShowsARowWithAnEmptyCell()
    {
        var query = JObject.FromObject(await Query());
        // Adds a JSON null to the row filter. It must come back as a detail named "note" with an
        // empty value.
        query["RowFilter"]["note"] = null;
        var html = await portal.Json(HttpMethod.Post, "plugins/htmlData", query);
        Assert.Contains(html["Rows"][0]["Details"], d => (string)d["Name"] == "note" && (string)d["Value"] == "");
    }

    [Fact]
    public async Task TablePortletRowsAreExportedToExcel()
    {
        // The property value is JSON inside a string; it maps the column "item" to the heading
        // "Item".
        var mappers = new[] { new { PropertyKey = "mappers", PropertyValue = "[{\"DatabaseColumn\":\"item\",\"ColumnName\":\"Item\"}]" } };
        var portlet = await portal.Json(HttpMethod.Post, "portlet", new { PortletContainerId = (await Container()).Container, Title = "Parts", InternalName = "parts", PortletType = "Table", Properties = mappers });
        // `Send` is used instead of `Json` because the body is an xlsx file, not JSON. Cell (2,1)
        // is the first data row under the heading.
        var excel = await portal.Send(HttpMethod.Post, "plugins/action/tableExport", await Query((int)portlet["Id"]));
        using var package = new ExcelPackage(await excel.Content.ReadAsStreamAsync());
        Assert.Equal("bolts", package.Workbook.Worksheets.First().Cells[2, 1].Text);
    }

    [Fact]
    public async Task GenericDocumentViewerReadsALocalAddress()
    {
        // The address is the Flow server's own `GetServerInfo`, reached from the portal.
        var document = await portal.Send(HttpMethod.Post, "plugins/genericDocumentViewerUrl", new { Url = fixture.FlowAddress + "/GetServerInfo" });
        Assert.Contains("Flow server stand-in", await document.Content.ReadAsStringAsync());
        // an address that can't be reached: no content
        var unreachable = await portal.Send(HttpMethod.Post, "plugins/genericDocumentViewerUrl", new { Url = "http://127.0.0.1:1/" });
        Assert.Equal(HttpStatusCode.NoContent, unreachable.StatusCode);
    }
}
