/*
 * Runs end-to-end tests of the portal web API against real processes. A shared host fixture builds
 * a throwaway data folder and a self-signed certificate that Mono trusts. It writes two serialized
 * workflows, then starts an in-process Flow server, the session service under Mono's Xsp and the
 * built portal program, and tears all of them down afterwards. The test class receives that single
 * fixture, so its tests share whatever data earlier tests left behind, and they log in through the
 * sessions endpoint to get clients that carry session headers. A few tests read the Flow server's
 * in-memory state directly, and the plugin, scheduler and migration tests construct portal classes
 * in-process without touching the host.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Microsoft.Extensions.DependencyInjection;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;
using Plugins = Elberix.Flow.Client.Portal2.Plugins;

namespace Portal2.Tests;

/// <summary>
/// Starts the Flow server stand-in in-process, the session service (003) under Mono and the built Portal2 program as processes, the way the
/// README says, with a fresh data folder.
/// </summary>
public sealed class Portal2Host : IAsyncLifetime
{
    /// <summary>
    /// Every in-process web application started here, kept so DisposeAsync can dispose each one;
    /// only the Flow server is added to it.
    /// </summary>
    private readonly List<WebApplication> standIns = new();
    /// <summary>
    /// The dotnet process running the portal; it is killed with its whole process tree on dispose.
    /// </summary>
    private Process portal;
    /// <summary>
    /// The Mono Xsp process hosting the session service under the data folder's session-service
    /// directory.
    /// </summary>
    private Process sessionService;
    /// <summary>
    /// Path of the certificate copy placed in Mono's trust folder, remembered so the copy is
    /// removed on dispose; it stays null if setup fails before the copy is made.
    /// </summary>
    private string trusted;

    /// <summary>
    /// The single-lane workflow that shows a text and ends; its Identity names its JSON file and is
    /// used to start jobs and read headers.
    /// </summary>
    public FlowWorkflow Workflow { get; private set; }

    /// <summary>
    /// The two-lane workflow whose entry leads straight to a handover step, used by the handover
    /// and inbox tests.
    /// </summary>
    public FlowWorkflow Relay { get; private set; }

    /// <summary>
    /// Runs a command to completion and returns only its standard output, which the certificate
    /// steps need for the subject hash.
    /// </summary>
    private static string Run(string file, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, RedirectStandardError = true })!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>
    /// Binding to port 0 makes the operating system pick an unused loopback port; the listener is
    /// stopped at once and the number is handed to a process that binds it later.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Each host instance gets its own folder, so the second host created by the export test never
    /// shares files with the class fixture.
    /// </summary>
    public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "portal2-tests-" + Guid.NewGuid().ToString("N"));
    public string Address { get; private set; }
    public WebApplication FlowServer { get; private set; }
    public string SessionServiceAddress { get; private set; }
    public HttpClient Client { get; private set; }

    /// <summary>
    /// Order matters here: the certificate must be trusted and the workflow files written before
    /// the Flow server starts, and the Flow server's bound URLs must exist before the session
    /// service's Web.config and the portal's arguments can name them.
    /// </summary>
    public async Task InitializeAsync()
    {
        // the session service's runtime downloads workflows over https: the Flow server's certificate is trusted by Mono while the tests run
        Directory.CreateDirectory(Path.Combine(DataPath, "wf"));
        Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {DataPath}/k.pem -out {DataPath}/c.pem -days 1 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1");
        // Packs the key and certificate into a PKCS#12 file that Kestrel loads as its default
        // certificate.
        Run("openssl", $"pkcs12 -export -out {DataPath}/s.pfx -inkey {DataPath}/k.pem -in {DataPath}/c.pem -passout pass:test");
        // Mono's trust folder names certificates by the OpenSSL subject hash, so the trimmed hash
        // output becomes the file name stem.
        var hash = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust",
            Run("openssl", $"x509 -subject_hash -noout -in {DataPath}/c.pem").Trim());
        // Picks the first unused suffix from .0 to .9 so an existing certificate with the same
        // hash is not overwritten; if all ten exist, First throws and setup fails.
        trusted = Enumerable.Range(0, 10).Select(n => $"{hash}.{n}").First(f => !File.Exists(f));
        Directory.CreateDirectory(Path.GetDirectoryName(trusted)!);
        File.Copy($"{DataPath}/c.pem", trusted, true);
        // Builds the workflow in memory: one online-only lane, a user entry point, a user step
        // showing "Hello", and one exit labelled "Done" leading to an end step.
        Workflow = new FlowWorkflow("Greeting", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var ask = new UserStep(Workflow, [], false, false, 0, TemplateString.Empty, false, null, new StaticTextItemTemplate(LocalizedTemplateString.FromString("en", "Hello")));
        Workflow.AddEntryPoint(new UserEntryPoint(Workflow)).Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Done"), TemplateString.Empty, new EndStep(Workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        // the first lane hands over; the second picks up and asks for a name
        Relay = new FlowWorkflow("Relay", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        // The pickup step, the user step and the end step are placed on the second lane, so the
        // job can only continue there after the handover.
        var pickup = new PickupStep(Relay) { Lane = Relay.Lanes.Last() };
        var name = new UserStep(Relay, [], false, false, 0, TemplateString.Empty, false, null, new StaticTextItemTemplate(LocalizedTemplateString.FromString("en", "Name"))) { Lane = Relay.Lanes.Last() };
        Relay.AddEntryPoint(new UserEntryPoint(Relay)).Connection = new Connection(new HandoverStep(Relay, [], false, null, null, null, null) { Lane = Relay.Lanes.Last(), Connection = new Connection(pickup) });
        pickup.Connection = new Connection(name);
        name.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Done"), TemplateString.Empty, new EndStep(Relay, [], Guid.Empty, Guid.Empty, null) { Lane = Relay.Lanes.Last() }, true, false));
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        foreach (var workflow in new[] { Workflow, Relay })
        {
            // Each workflow is serialized with the engine's packing writer into
            // wf/<Identity>.json, the folder passed to the Flow server as --WorkflowFolder.
            File.WriteAllText(Path.Combine(DataPath, "wf", workflow.Identity + ".json"), await packing.Writer.WriteManual(workflow, packing));
        }

        // Port 0 in both URLs lets Kestrel choose free ports, which are read back through Urls
        // after start. The connector named Db is what the list-of-values test refers to, and the
        // inbox title keyed by the Relay identity is what the inbox test expects.
        var flowServer = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0;https://127.0.0.1:0", "--ForceLogin=true", "--Connectors:0:Name=Db", "--Connectors:0:ServerType=MicrosoftSqlServer",
            $"--Connectors:0:ConnectionString=Data Source={Path.Combine(DataPath, "connector.db")}", "--WorkflowFolder", Path.Combine(DataPath, "wf"),
            "--Kestrel:Certificates:Default:Path", $"{DataPath}/s.pfx", "--Kestrel:Certificates:Default:Password", "test", $"--HandoverInboxes:{Relay.Identity}=Relay inbox"]);
        // Must be awaited before Urls is read below; before the server starts, the bound ports are
        // unknown.
        await flowServer.StartAsync();
        standIns.Add(flowServer);
        // the session service (003) under Mono, from its folder's bin/, with its Web.config pointed at this Flow server
        var service = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../003_ElbeRixPortal2SessionServiceMisc"));
        var app = Directory.CreateDirectory(Path.Combine(DataPath, "session-service")).FullName;
        // A symbolic link reuses the built bin folder without copying it; the creating user needs
        // permission to make links.
        File.CreateSymbolicLink(Path.Combine(app, "bin"), Path.Combine(service, "bin"));
        File.Copy(Path.Combine(service, "Global.asax"), Path.Combine(app, "Global.asax"));
        // The service's Web.config names a fixed local address for the Flow server; it is replaced
        // with the Flow server's last bound URL, so a Web.config without that exact text keeps its
        // original address.
        File.WriteAllText(Path.Combine(app, "Web.config"), File.ReadAllText(Path.Combine(service, "Web.config")).Replace("http://127.0.0.1:5090/", flowServer.Urls.Last() + "/"));
        var sessionServiceAddress = SessionServiceAddress = $"http://127.0.0.1:{FreePort()}/";
        // Xsp serves the working directory as the application root and maps it under /api, which
        // is why the probe and the tests add api/ to the address.
        sessionService = Process.Start(new ProcessStartInfo("mono", $"bin/Xsp.exe --root . --port {new Uri(sessionServiceAddress).Port} --applications /api")
            { WorkingDirectory = app, RedirectStandardOutput = true })!;
        // An empty handler plus BeginOutputReadLine drains the redirected output so the child
        // never blocks on a full pipe.
        sessionService.OutputDataReceived += (_, _) => { };
        sessionService.BeginOutputReadLine();
        using (var probe = new HttpClient())
        {
            // ContinueWith turns both refused connections and error statuses into false instead of
            // exceptions; the loop tries at most 120 times, half a second apart, about a minute in
            // all.
            for (var tries = 0; tries < 120 && !(await probe.GetAsync(sessionServiceAddress + "api/").ContinueWith(t => t.IsCompletedSuccessfully && t.Result.IsSuccessStatusCode)); tries++)
            {
                await Task.Delay(500);
            }
        }
        // Published only after the session service has been probed, so tests see FlowServer set
        // only once startup got this far.
        FlowServer = flowServer;

        // The portal binds this port itself; FreePort only chose it.
        Address = $"http://127.0.0.1:{FreePort()}";

        // tests/Portal2.Tests/bin/<Configuration>/net10.0 -> 057's own bin/<Configuration>/net10.0
        var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
        // The test output path ends in bin/<Configuration>/net10.0, so the parent directory's
        // name, for example Release, selects the portal build of the same configuration.
        var program = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../057_ElberixFlowClientPortal2WebApi/bin", configuration, "net10.0"));
        // Both streams are redirected and drained below, so the portal's logging cannot fill a
        // pipe and stall it.
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = program, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var argument in new[] { "Elberix.Flow.Client.Portal2.Web.Api.dll", "--urls", Address, "--PortalDataPath", DataPath,
                     "--FlowServerAddress", flowServer.Urls.First(), "--Portal2SessionServiceAddress", sessionServiceAddress,
                     "--EnableSso", "true", "--WindowsUser", "user" })
        {
            // ArgumentList passes each value as one argument, so data paths containing spaces need
            // no quoting.
            start.ArgumentList.Add(argument);
        }
        portal = Process.Start(start)!;
        portal.OutputDataReceived += (_, _) => { };
        portal.ErrorDataReceived += (_, _) => { };
        portal.BeginOutputReadLine();
        portal.BeginErrorReadLine();

        // This client carries only the device header and no session; tests that check refusals or
        // call unauthenticated endpoints use it directly.
        Client = new HttpClient { BaseAddress = new Uri(Address) };
        Client.DefaultRequestHeaders.Add("DEVICE_ID", "tests");
        // Stops waiting early if the portal process exits. The swagger document serves as the
        // readiness signal, and HttpRequestException means nothing is listening yet.
        for (var tries = 0; tries < 120 && !portal.HasExited; tries++)
        {
            try
            {
                if ((await Client.GetAsync("/swagger/v1/swagger.json")).IsSuccessStatusCode) return;
            }
            catch (HttpRequestException)
            {
            }
            await Task.Delay(500);
        }
        // Reached when the portal exited or did not answer within about a minute, which fails the
        // whole fixture.
        throw new InvalidOperationException("Portal2 did not start.");
    }

    public async Task DisposeAsync()
    {
        // The property pattern skips both a portal that was never started (null) and one that
        // already exited.
        if (portal is { HasExited: false })
        {
            // Kills the whole tree so no child of the dotnet host keeps the port or the data
            // folder.
            portal.Kill(entireProcessTree: true);
            await portal.WaitForExitAsync();
        }
        sessionService?.Kill();
        // Removes the certificate copy from the user's Mono trust folder so it does not outlive
        // the test run.
        if (trusted != null) File.Delete(trusted);
        foreach (var standIn in standIns)
        {
            await standIn.DisposeAsync();
        }
        Client?.Dispose();
        // Releases pooled SQLite connections held in this process so their files no longer block
        // deleting the data folder.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, recursive: true);
    }

    /// <summary>
    /// Logs in through Sessions and returns a client that sends the session headers.
    /// </summary>
    public async Task<(HttpClient Client, JsonElement Session)> LogIn(string user, string password)
    {
        // The language field is sent along with the credentials; the reply body is the session
        // object whose keys become request headers.
        var reply = await Client.PostAsJsonAsync("/api/sessions", new { userName = user, password, language = "en" });
        // The reply body is passed as the assertion message, so a failed login shows the server's
        // explanation.
        Assert.True(reply.IsSuccessStatusCode, await reply.Content.ReadAsStringAsync());
        var session = await reply.Content.ReadFromJsonAsync<JsonElement>();
        return (SessionClient(session), session);
    }

    /// <summary>
    /// A client that sends the session's headers.
    /// </summary>
    public HttpClient SessionClient(JsonElement session)
    {
        // A new client per session, so headers from different logins never mix on one client.
        var client = new HttpClient { BaseAddress = new Uri(Address) };
        // GetProperty throws KeyNotFoundException if the session object lacks any of these three
        // fields.
        client.DefaultRequestHeaders.Add("SITTING_KEY", session.GetProperty("sittingKey").GetString());
        client.DefaultRequestHeaders.Add("SESSION_KEY", session.GetProperty("sessionKey").GetString());
        client.DefaultRequestHeaders.Add("User", session.GetProperty("user").GetString());
        client.DefaultRequestHeaders.Add("Language", "en");
        client.DefaultRequestHeaders.Add("DEVICE_ID", "tests");
        return client;
    }
}

/// <summary>
/// xUnit creates one Portal2Host for all tests in this class. Items that tests create persist
/// across tests, so tests pick distinct titles or compare counts instead of assuming an empty
/// database.
/// </summary>
public class Portal2Tests(Portal2Host host) : IClassFixture<Portal2Host>
{
    /// <summary>
    /// Checks that a restore with the session's headers returns the same sitting, and that the same
    /// restore fails after the session is deleted.
    /// </summary>
    [Fact]
    public async Task LogInRestoreAndLogOutThroughSessions()
    {
        var (client, session) = await host.LogIn("admin", "admin");

        var restored = await client.GetFromJsonAsync<JsonElement>("/api/sessions/restoreSession");
        Assert.Equal(session.GetProperty("sittingKey").GetString(), restored.GetProperty("sittingKey").GetString());

        (await client.DeleteAsync("/api/sessions")).EnsureSuccessStatusCode();
        Assert.False((await client.GetAsync("/api/sessions/restoreSession")).IsSuccessStatusCode);
    }

    /// <summary>
    /// A wrong password must yield 403 Forbidden rather than 401.
    /// </summary>
    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        var reply = await host.Client.PostAsJsonAsync("/api/sessions", new { userName = "admin", password = "wrong" });
        Assert.Equal(HttpStatusCode.Forbidden, reply.StatusCode);
    }

    /// <summary>
    /// A sitting key that was never issued must be answered with 401 Unauthorized, even without the
    /// other session headers.
    /// </summary>
    [Fact]
    public async Task RequestWithoutValidSittingIsRefused()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, "/api/navigationItems");
        request.Headers.Add("SITTING_KEY", Guid.NewGuid().ToString());
        var reply = await host.Client.SendAsync(request);
        Assert.Equal(HttpStatusCode.Unauthorized, reply.StatusCode);
    }

    /// <summary>
    /// A non-admin user's create is refused with 403, and the title must not show up afterwards,
    /// proving nothing was stored before the refusal.
    /// </summary>
    [Fact]
    public async Task AdminActionWithoutAdminRightsIsRefused()
    {
        var (client, _) = await host.LogIn("user", "user");
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("/api/navigationItems", new { title = "Refused" })).StatusCode);
        Assert.DoesNotContain("Refused", await client.GetStringAsync("/api/navigationItems"));
    }

    /// <summary>
    /// Exports a page with its role and a Text portlet, then validates and imports the file into a
    /// second, fresh host, and checks that title, portlet and role selection all survive.
    /// </summary>
    [Fact]
    public async Task PortalExportImportsIntoAFreshDatabase()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var id = await (await client.PostAsJsonAsync("/api/navigationItems", new { title = "Orders" })).Content.ReadFromJsonAsync<int>();
        // The update assigns the page a role, so the export must carry the role selection as well.
        await client.PutAsJsonAsync("/api/navigationItems", new { id, title = "Orders", flowRoles = new[] { "Portal/Users" } });
        await client.PostAsJsonAsync("/api/portlets", new { title = "Note", portletType = "Text", portletContainer = new { navigationItemId = id } });
        // The export reply body is used verbatim as the import file content.
        var file = await (await client.PostAsJsonAsync("/api/exports", new { exportType = "NavigationItem", exportResult = new[] { new { id } } })).Content.ReadAsStringAsync();

        // A second complete environment with its own data folder, ports and processes; the finally
        // block disposes it even when an assertion fails.
        var fresh = new Portal2Host();
        try
        {
            await fresh.InitializeAsync();
            var (freshClient, _) = await fresh.LogIn("admin", "admin");
            var validation = await freshClient.PostAsJsonAsync("/api/imports/validation", new { filesToValidate = new[] { new { name = "orders", content = file } } });
            // An empty validationIssues array means the file is importable into this database.
            Assert.Empty((await validation.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("validationIssues").EnumerateArray());
            (await freshClient.PostAsJsonAsync("/api/imports", new { fileInputs = new[] { file } })).EnsureSuccessStatusCode();

            // Taking element 0 relies on the fresh database holding only the imported page.
            var page = (await freshClient.GetFromJsonAsync<JsonElement>("/api/navigationItems"))[0];
            Assert.Equal("Orders", page.GetProperty("title").GetString());
            Assert.Contains("\"Note\"", await freshClient.GetStringAsync($"/api/navigationItems/portletContainers/{page.GetProperty("id")}/"));
            // The exact JSON fragment pins the role path, its display name and that it is selected
            // for the page.
            Assert.Contains("\"path\":\"Portal/Users\",\"displayName\":\"Users\",\"children\":[],\"isSelected\":true",
                await freshClient.GetStringAsync($"/api/roles/{page.GetProperty("id")}"));
        }
        finally
        {
            await fresh.DisposeAsync();
        }
    }

    /// <summary>
    /// Feeds a hand-built export in the older nested format through the migration endpoint and
    /// checks both the migration log and the resulting page layout.
    /// </summary>
    [Fact]
    public async Task PortalV1ExportMigrates()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        // 027's form: tabs -> sections -> portlet containers -> portlets, each wrapped in { data, contents }.
        object Portlet(string name, string content) => new { data = new { internalName = name, title = name, portletType = "Text", content } };
        // Each level is wrapped in a data object; the box holds one portlet with content and one
        // with null content.
        var section = new { data = new { children = new[] { new { data = new { title = "Box", width = 6, height = 300, children = new[] { Portlet("Hello", "Hello"), Portlet("Empty", null) } } } } } };
        var v1 = JsonSerializer.Serialize(new { version = "1", type = "Tabs", export = new[] { new { data = new { title = "Legacy", children = new[] { section } } } } });

        var log = await (await client.PostAsJsonAsync("/api/migrations/navigationItems", new { fileInputs = new[] { v1 } })).Content.ReadFromJsonAsync<JsonElement>();
        // The portlet without content must be reported as a warning under its internal name,
        // Empty.
        Assert.Contains(log.EnumerateArray(), entry => entry.GetProperty("portletInternalName").GetString() == "Empty" && entry.GetProperty("isWarning").GetBoolean());

        var page = (await client.GetFromJsonAsync<JsonElement>("/api/navigationItems")).EnumerateArray().Single(item => item.GetProperty("title").GetString() == "Legacy");
        var container = (await client.GetFromJsonAsync<JsonElement>($"/api/navigationItems/portletContainers/{page.GetProperty("id")}/"))[0];
        // The box was declared with height 300, and the migrated container is expected to have
        // sizeY 3.
        Assert.Equal(3, container.GetProperty("sizeY").GetInt32());
        var portlets = container.GetProperty("portlets");
        // The portlet with content becomes Configured with the text in its configuration, while
        // the empty one becomes ConfiguredWithErrors.
        Assert.Equal("Configured", portlets[0].GetProperty("portletState").GetString());
        Assert.Contains("\"value\":\"Hello\"", portlets[0].GetProperty("configuration").GetString());
        Assert.Equal("ConfiguredWithErrors", portlets[1].GetProperty("portletState").GetString());
    }

    /// <summary>
    /// Loads a minimal PDF, checks the page count, downloads it unchanged, and checks the handle
    /// becomes unusable after unload.
    /// </summary>
    [Fact]
    public async Task DocumentViewerOpensAPdf()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        // The Pages object lists two kids and declares Count 2, so the viewer should report two
        // pages.
        var pdf = Encoding.Latin1.GetBytes("%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R 4 0 R]/Count 2>>endobj\n" +
            "3 0 obj<</Type/Page/Parent 2 0 R>>endobj\n4 0 obj<</Type/Page/Parent 2 0 R>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF");
        // The document goes as Base64 in the body, with isFileName set to true.
        var loaded = JsonDocument.Parse(await (await client.PostAsJsonAsync("/api/documentViewer/Load",
            new { document = Convert.ToBase64String(pdf), isFileName = true })).Content.ReadAsStringAsync()).RootElement;
        Assert.Equal(2, loaded.GetProperty("pageCount").GetInt32());
        // The hashId returned by Load is the handle that Download and Unload use.
        var hashId = loaded.GetProperty("hashId").GetString();

        var download = await (await client.PostAsJsonAsync("/api/documentViewer/Download", new { hashId })).Content.ReadAsStringAsync();
        // Download answers with a data URL, so the fixed prefix is sliced off before
        // Base64-decoding and comparing byte for byte with what was sent.
        Assert.Equal(pdf, Convert.FromBase64String(download["data:application/pdf;base64,".Length..]));

        (await client.PostAsJsonAsync("/api/documentViewer/Unload", new { hashId })).EnsureSuccessStatusCode();
        // After Unload the same hashId must no longer download.
        Assert.False((await client.PostAsJsonAsync("/api/documentViewer/Download", new { hashId })).IsSuccessStatusCode);
    }

    /// <summary>
    /// One long scenario covering the admin endpoints in sequence. Its later steps depend on
    /// earlier ones, such as the page id and the theme named Mine.
    /// </summary>
    [Fact]
    public async Task AdministratorAdministersContainersPortletsRolesSettingsThemesListsOnboardingAndListeners()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        // Fails the test on any non-success status and parses the body; an empty body yields a
        // default JsonElement, so calls made only for their status need no content.
        async Task<JsonElement> Send(Task<HttpResponseMessage> call)
        {
            var reply = await call;
            reply.EnsureSuccessStatusCode();
            var body = await reply.Content.ReadAsStringAsync();
            return body.Length == 0 ? default : JsonDocument.Parse(body).RootElement;
        }
        var page = (await Send(client.PostAsJsonAsync("/api/navigationItems", new { title = "Board" }))).GetInt32();

        // Portlets and containers: a portlet attached to another container leaves its emptied container behind, deleted.
        var lines = await Send(client.PostAsJsonAsync("/api/portlets", new { title = "Lines", portletType = "Table", portletContainer = new { navigationItemId = page } }));
        // Each new portlet posted with only a navigationItemId gets its own new container, so the
        // page starts with two containers here.
        var note = await Send(client.PostAsJsonAsync("/api/portlets", new { title = "Memo", portletType = "Text", portletContainer = new { navigationItemId = page } }));
        var box = lines.GetProperty("portletContainerId").GetInt32();
        // Moving Memo into the Lines container empties the Memo container, which the next
        // assertion expects to be gone.
        await Send(client.PutAsJsonAsync("/api/portletContainers/portlets/attach", new { portletIds = new[] { note.GetProperty("id").GetInt32() }, targetPortletContainerId = box }));
        var containers = await Send(client.GetAsync($"/api/navigationItems/portletContainers/{page}/"));
        Assert.Equal(box, containers.EnumerateArray().Single().GetProperty("id").GetInt32());
        // With two portlets in one container, each is expected at size 50.
        Assert.All(containers[0].GetProperty("portlets").EnumerateArray(), portlet => Assert.Equal(50, portlet.GetProperty("size").GetDecimal()));
        await Send(client.DeleteAsync($"/api/portlets/{note.GetProperty("id")}"));
        // After Memo is deleted, the container must still exist and hold exactly the one remaining
        // portlet.
        Assert.Single((await Send(client.GetAsync($"/api/portletContainers/{box}"))).GetProperty("portlets").EnumerateArray());
        // The portlet listener endpoint takes a list of portlet types and its answer must mention
        // the Table portlet Lines.
        Assert.Contains("Lines", (await Send(client.PostAsJsonAsync("/api/listeners/portlets", new[] { "Table" }))).GetRawText());

        // Roles: the page's role decides who sees it.
        await Send(client.PutAsJsonAsync("/api/navigationItems", new { id = page, title = "Board", flowRoles = new[] { "Portal/Administrators" } }));
        // The role query returns the role tree with the page's selection marked.
        Assert.Contains("\"path\":\"Portal/Administrators\",\"displayName\":\"Administrators\",\"children\":[],\"isSelected\":true", (await Send(client.GetAsync($"/api/roles/{page}"))).GetRawText());
        var (user, _) = await host.LogIn("user", "user");
        // The non-admin user must not see a page restricted to the administrators role.
        Assert.DoesNotContain("Board", await user.GetStringAsync("/api/navigationItems"));

        // Settings and themes: a theme comes back from its export under a new name; deleting the current theme resets the setting.
        var styles = (await Send(client.GetAsync("/api/settings/styles"))).GetRawText().Replace("Please change portal title", "Orders portal");
        // The styles are sent back as raw JSON text with only the title changed, and the portal
        // settings must then report the new title.
        await Send(client.PutAsync("/api/settings/styles", new StringContent(styles, Encoding.UTF8, "application/json")));
        Assert.Equal("Orders portal", (await Send(client.GetAsync("/api/settings/portal"))).GetProperty("title").GetString());
        // Copies the first stored theme into a dictionary so it can be saved again as a new,
        // non-base theme named Mine.
        var theme = JsonSerializer.Deserialize<Dictionary<string, object>>((await Send(client.GetAsync("/api/themes")))[0].GetRawText())!;
        theme["name"] = "Mine";
        theme["isBase"] = false;
        await Send(client.PostAsJsonAsync("/api/themes", theme));
        var themeFile = await (await client.PostAsJsonAsync("/api/themes/export", new { selectedTheme = "Mine" })).Content.ReadAsStringAsync();
        // Importing the export of Mine while Mine still exists must store it under the next free
        // name, Mine1.
        Assert.Equal("Mine1", (await Send(client.PostAsJsonAsync("/api/themes/import", new { fileInput = new { content = themeFile } }))).GetProperty("name").GetString());
        await Send(client.PutAsJsonAsync("/api/settings/theme", new { name = "Mine", isExtended = true }));
        // Deleting the theme currently set must reset the theme setting to the base theme's name.
        await Send(client.DeleteAsync("/api/themes/Mine"));
        Assert.Equal("Elberix Royal Blue", (await Send(client.GetAsync("/api/settings/theme"))).GetProperty("name").GetString());

        // Lists of values (their queries run on the connector's SQL Server or Oracle database, which can't be had here).
        var lov = (await Send(client.PostAsJsonAsync("/api/listOfValues", new { name = "Colours", key = "Id", value = "Name",
            configuration = "{\"dataSourceType\":\"Database\",\"query\":{\"connectorName\":\"Db\",\"queryText\":\"select 1 as Id, 'red' as Name\"}}" }))).GetString();
        // The list of values is only created and deleted; its query is never run.
        await Send(client.DeleteAsync($"/api/listOfValues/{lov}"));
        Assert.DoesNotContain("Colours", await client.GetStringAsync("/api/listOfValues"));

        // Onboarding only moves forward, until it is reset.
        await Send(client.PutAsJsonAsync("/api/onboarding", new { onboardingStep = 3 }));
        // A lower step after step 3 is ignored, so the stored step remains 3.
        await Send(client.PutAsJsonAsync("/api/onboarding", new { onboardingStep = 1 }));
        Assert.Equal(3, (await Send(client.GetAsync("/api/onboarding"))).GetInt32());
        await Send(client.DeleteAsync("/api/onboarding"));
        // After the reset the endpoint reports -1.
        Assert.Equal(-1, (await Send(client.GetAsync("/api/onboarding"))).GetInt32());
    }

    /// <summary>
    /// A title given for the new container in the portlet's create request must end up on that
    /// container.
    /// </summary>
    [Fact]
    public async Task NewBoxKeepsItsTitle()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var page = await (await client.PostAsJsonAsync("/api/navigationItems", new { title = "Titled" })).Content.ReadFromJsonAsync<int>();
        var memo = await (await client.PostAsJsonAsync("/api/portlets", new { title = "Memo", portletType = "Text", portletContainer = new { navigationItemId = page, title = "Notes" } })).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("Notes", (await client.GetFromJsonAsync<JsonElement>($"/api/portletContainers/{memo.GetProperty("portletContainerId")}")).GetProperty("title").GetString());
    }

    /// <summary>
    /// The first stored theme is the base theme; a put that clears its flag and a colour must leave
    /// its stored JSON unchanged.
    /// </summary>
    [Fact]
    public async Task BaseThemeIsFlaggedAndNotOverwritten()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var stored = (await client.GetFromJsonAsync<JsonElement>("/api/themes"))[0];
        Assert.True(stored.GetProperty("isBase").GetBoolean());
        var changed = JsonSerializer.Deserialize<Dictionary<string, object>>(stored.GetRawText())!;
        changed["isBase"] = false;
        changed["primaryColor"] = null;
        (await client.PutAsJsonAsync("/api/themes", changed)).EnsureSuccessStatusCode();
        Assert.Equal(stored.GetRawText(), (await client.GetFromJsonAsync<JsonElement>("/api/themes"))[0].GetRawText());
    }

    /// <summary>
    /// Two Kanban columns with the same text share one key; the test passes when both saves
    /// succeed.
    /// </summary>
    [Fact]
    public async Task KanbanWithTwoEqualColumnsIsSavedAgain()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var page = await (await client.PostAsJsonAsync("/api/navigationItems", new { title = "Planning" })).Content.ReadFromJsonAsync<int>();
        var board = await (await client.PostAsJsonAsync("/api/portlets", new { title = "Board", portletType = "Kanban", portletContainer = new { navigationItemId = page } })).Content.ReadFromJsonAsync<JsonObject>();
        // The portlet's configuration is a JSON string inside the JSON object, so it is parsed,
        // edited and written back as a string.
        var configuration = JsonNode.Parse(board!["configuration"]!.GetValue<string>())!;
        configuration["kanbanColumnsConfiguration"] = new JsonArray(new JsonObject { ["text"] = "Open" }, new JsonObject { ["text"] = "Open" });
        board["configuration"] = configuration.ToJsonString();
        // the first save stores the columns' shared key, the second looks it up
        for (var save = 0; save < 2; save++)
        {
            // Set on every pass because the board is replaced each time with the stored version
            // read back below.
            board["portletState"] = "Published";
            (await client.PutAsJsonAsync($"/api/portlets/{board["id"]}", board)).EnsureSuccessStatusCode();
            // The second pass therefore puts exactly what the server stored after the first save.
            board = await client.GetFromJsonAsync<JsonObject>($"/api/portlets/{board["id"]}");
        }
    }

    /// <summary>
    /// Round-trips translations through an Excel workbook and checks an edited cell comes back
    /// through the translations endpoint.
    /// </summary>
    [Fact]
    public async Task TranslationsGoToExcelAndBack()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        // EPPlus opens the exported bytes from memory; the package is disposed when the test ends.
        using var excel = new OfficeOpenXml.ExcelPackage(new MemoryStream(await client.GetByteArrayAsync("/api/translations/export?language=en")));
        var sheet = excel.Workbook.Worksheets.First();
        // Row 1 holds the headers; Single finds the one column headed "en" and throws if there is
        // none or more than one. Row 2 is the first translation row.
        sheet.Cells[2, Enumerable.Range(1, sheet.Dimension.End.Column).Single(column => sheet.Cells[1, column].Text == "en")].Value = "Imported text";

        var form = new MultipartFormDataContent { { new ByteArrayContent(excel.GetAsByteArray()), "file", "translations.xlsx" } };
        (await client.PostAsync("/api/translations/import", form)).EnsureSuccessStatusCode();
        Assert.Contains("\"Imported text\"", await client.GetStringAsync("/api/translations"));
    }

    /// <summary>
    /// Covers a data-source workflow created through the portal, then a workflow from the Flow
    /// server's folder run, answered, started again and cancelled through the session service.
    /// </summary>
    [Fact]
    public async Task WorkflowsRunThroughTheSessionService()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        // The create request describes a DataSource user workflow with an Input table of one Id
        // column and an Output variable; the reply is the new workflow's Guid.
        var workflow = await (await client.PostAsJsonAsync("/api/workflows", new
        {
            name = "Orders", workflowTemplate = "DataSource", workflowType = "User", inputTableName = "Input", outputVariable = "Output",
            inputVariables = new[] { new { name = "Input", variableType = "Table", children = new[] { new { name = "Id" } } } }
        })).Content.ReadFromJsonAsync<Guid>();
        // The five path segments are booleans for the workflow list; the new workflow must appear
        // in that list.
        Assert.Contains(workflow.ToString(), await client.GetStringAsync("/api/workflows/false/true/false/false/false"));

        var data = await client.PostAsJsonAsync("/api/plugins/dataSources/execution",
            new { dataSourceType = "Workflow", workflowId = workflow, outputVariable = "Output", rowFilter = new { Id = 7 } });
        var rows = await data.Content.ReadAsStringAsync();
        // The row filter Id = 7 must come back in the rows as the string "7".
        Assert.Contains("\"id\":\"7\"", rows);

        // a workflow of the Flow server's folder runs in the session service (089's runtime): started, answered at its step to its end
        // (Portal2's page posts the step to the session service), started anew as a new job, cancelled
        async Task<string> Start() => (await (await client.PostAsJsonAsync("/api/workflows/execution/workflow",
            new { workflowExecutionType = "Parameters", tableOperationParameters = new { workflowIdentity = host.Workflow.Identity.ToString() } }))
            .Content.ReadFromJsonAsync<JsonElement>()).GetProperty("jobIdentity").GetString();
        // Each Start call asks for a job of the Greeting workflow and returns its jobIdentity.
        var job = await Start();
        // The session service's resume answer holds the active user step, whose Identifier must
        // accompany the answer.
        var step = await client.GetFromJsonAsync<JsonElement>(host.SessionServiceAddress + $"api/resume/{job}");
        // The answer is a multipart form with a single field named model; exitIndex 0 picks the
        // step's only exit, Done, which leads to the end step.
        var answer = new MultipartFormDataContent { { new StringContent(JsonSerializer.Serialize(new { jobIdentity = job, exitIndex = 0,
            webCompletedExecution = new { identifier = step.GetProperty("ActiveStep").GetProperty("Identifier").GetString(), controls = Array.Empty<object>() } })), "model" } };
        // The session service's JSON uses PascalCase names, unlike the portal's camelCase.
        Assert.Contains("\"IsCompleted\":true", await (await client.PostAsync(host.SessionServiceAddress + "api/moveForward", answer)).Content.ReadAsStringAsync());
        var again = await Start();
        // Starting the same workflow again must create a separate job.
        Assert.NotEqual(job, again);
        Assert.Contains("\"canCancel\":true", await client.GetStringAsync($"/api/resume/{again}"));
        (await client.PostAsJsonAsync("/api/workflows/execution/cancel", new { jobIdentity = again })).EnsureSuccessStatusCode();
        // Once cancelled, resuming the job must report it as already finished.
        Assert.Contains("Current workflow is already finished", await (await client.GetAsync($"/api/resume/{again}")).Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Requests headers for both workflows and expects their titles in the same order as the
    /// identities were sent.
    /// </summary>
    [Fact]
    public async Task WorkflowHeadersListTheTitles()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var headers = await (await client.PostAsJsonAsync("/api/workflows/headers", new[] { host.Workflow.Identity, host.Relay.Identity })).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(new[] { "Greeting", "Relay" }, headers.EnumerateArray().Select(header => header.GetProperty("workflowHeader").GetProperty("title").GetString()));
    }

    /// <summary>
    /// Starts the Relay workflow as admin; its entry leads straight to a handover step, so starting
    /// it hands the job over at once.
    /// </summary>
    private async Task HandOverARelay()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        (await client.PostAsJsonAsync("/api/workflows/execution/workflow",
            new { workflowExecutionType = "Parameters", tableOperationParameters = new { workflowIdentity = host.Relay.Identity.ToString() } })).EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Compares the count of all recorded executions before the handover with the count of admin
    /// executions that carry a handover afterwards; the two differ by one only if the new handover
    /// was recorded.
    /// </summary>
    [Fact]
    public async Task HandoverStepHandsTheJobOverToTheFlowServer()
    {
        // The Flow server runs in this process, so its state can be read straight from its service
        // provider.
        var flowServer = host.FlowServer.Services.GetRequiredService<FlowServerState>();
        var before = flowServer.Executions.Count();
        await HandOverARelay();
        Assert.Equal(before + 1, flowServer.Executions.Count(e => e.Login == "admin" && e.Handover != null));
    }

    /// <summary>
    /// The handover lands in the inbox configured for the Relay workflow, which a second user can
    /// see, take and resume.
    /// </summary>
    [Fact]
    public async Task InboxListsTheHandedOverJobWhichIsTakenAndResumed()
    {
        await HandOverARelay();
        var (client, _) = await host.LogIn("user", "user");
        // Single requires that exactly one inbox is listed for this user.
        var inbox = (await client.GetFromJsonAsync<JsonElement>("/api/plugins/inboxes")).EnumerateArray().Single();
        Assert.Equal("Relay inbox", inbox.GetProperty("title").GetString());
        var open = await client.GetFromJsonAsync<JsonElement>($"/api/plugins/inboxes/{inbox.GetProperty("id").GetString()}");
        // The first listed execution's identifier is the handover that takeJob expects.
        var handover = open.GetProperty("webExecutionInfos")[0].GetProperty("identifier").GetString();

        var taken = await client.PostAsJsonAsync("/api/takeJob", new { handoverIdentity = handover });
        var job = (await taken.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("jobIdentity").GetString();
        // the picked-up job stands at its user step, ready to move forward
        var resumed = await client.GetStringAsync($"/api/resume/{job}");
        // The resume answer must begin with the taken job's identity as its first property.
        Assert.StartsWith($"{{\"jobIdentity\":\"{job}\"", resumed);
        Assert.Contains("\"canMoveForward\":true", resumed);
    }

    /// <summary>
    /// A query naming an unknown connector must fail, and its error must name the portal as root
    /// component and the session service's data-source path.
    /// </summary>
    [Fact]
    public async Task BadQueryReportsItsErrorThroughTheSessionService()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var reply = await client.PostAsJsonAsync("/api/plugins/dataSources/execution",
            new { dataSourceType = "Database", connectorName = "Missing", query = "select 2 as Two" });
        Assert.False(reply.IsSuccessStatusCode);
        var error = await reply.Content.ReadAsStringAsync();
        Assert.Contains("\"rootComponent\":\"Portal\",\"detailedText\":\"No connector \\u0027Missing\\u0027.\"", error);
        Assert.Contains("/api/dataSources/execution", error);
    }

    /// <summary>
    /// An import of a valid export plus a damaged file must fail as a whole and leave no page
    /// behind.
    /// </summary>
    [Fact]
    public async Task FailedImportLeavesNothingBehind()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        // The page is exported and then deleted, so a page titled Halfway appears again only if
        // the import keeps the first file's content.
        var id = await (await client.PostAsJsonAsync("/api/navigationItems", new { title = "Halfway" })).Content.ReadFromJsonAsync<int>();
        var file = await (await client.PostAsJsonAsync("/api/exports", new { exportType = "NavigationItem", exportResult = new[] { new { id } } })).Content.ReadAsStringAsync();
        (await client.DeleteAsync($"/api/navigationItems/{id}")).EnsureSuccessStatusCode();

        // the second file is no export: the import fails, and the first file's page is not kept either
        Assert.False((await client.PostAsJsonAsync("/api/imports", new { fileInputs = new[] { file, "damaged" } })).IsSuccessStatusCode);
        // The export's page must not be present after the failed import.
        Assert.DoesNotContain("Halfway", await client.GetStringAsync("/api/navigationItems"));
    }

    /// <summary>
    /// Connects a SignalR client to the notifications hub, posts a push event through the API, and
    /// expects the hub to deliver it.
    /// </summary>
    [Fact]
    public async Task NotificationReachesTheHub()
    {
        var hub = new HubConnectionBuilder().WithUrl(host.Address + "/notifications").Build();
        var received = new TaskCompletionSource<JsonElement>();
        // TrySetResult keeps only the first delivery; any later events are ignored.
        hub.On<JsonElement>("pushEvents", events => received.TrySetResult(events));
        // The hub is started before the event is posted, so the broadcast cannot be missed.
        await hub.StartAsync();

        (await host.Client.PostAsJsonAsync("/api/pushEvents", new { pushEventModels = new[] { new { action = "SendMessage", messageContent = "hello" } } }))
            .EnsureSuccessStatusCode();

        // WaitAsync throws a TimeoutException if no event arrives within ten seconds.
        var events = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("hello", events[0].GetProperty("messageContent").GetString());
        await hub.DisposeAsync();
    }

    /// <summary>
    /// The first endpoint, on localhost, is expected not to be passed on, leaving the Flow server's
    /// value null; the second one is passed on unchanged.
    /// </summary>
    [Fact]
    public async Task InstallationInfoReachesTheFlowServer()
    {
        var flowServer = host.FlowServer.Services.GetRequiredService<FlowServerState>();
        (await host.Client.PostAsJsonAsync("/api/installationInfo", new { portal2Endpoint = "http://localhost:5000/" })).EnsureSuccessStatusCode();
        Assert.Null(flowServer.Portal2Endpoint);

        (await host.Client.PostAsJsonAsync("/api/installationInfo", new { portal2Endpoint = "http://portal.example/" })).EnsureSuccessStatusCode();
        Assert.Equal("http://portal.example/", flowServer.Portal2Endpoint);
    }

    /// <summary>
    /// The fixture started the portal with single sign-on enabled and a fixed Windows user, so the
    /// sso endpoint logs in as that user without credentials.
    /// </summary>
    [Fact]
    public async Task WindowsSignOnLogsInTheConfiguredWindowsUser()
    {
        var session = await host.Client.GetFromJsonAsync<JsonElement>("/api/sessions/sso");
        Assert.Equal("user", session.GetProperty("user").GetString());
        // The sso session's keys work for a restore just as a password login's do.
        var restored = await host.SessionClient(session).GetFromJsonAsync<JsonElement>("/api/sessions/restoreSession");
        Assert.Equal(session.GetProperty("sittingKey").GetString(), restored.GetProperty("sittingKey").GetString());
    }

    /// <summary>
    /// Builds both plugin packages directly, without the host, and checks each reports the
    /// connector of its extra query and renames it through the mapping.
    /// </summary>
    [Fact]
    public void GanttAndSchedulerReportAndMapTheConnectorsOfAllTheirQueries()
    {
        var keys = new Plugins.Common.TranslationKeyUniqueIdentifierProvider();
        var buttons = new Plugins.Common.Translations.CustomButtonsTranslationBuilder<Plugins.PluginConfiguration.CustomButtonsConfiguration>(keys);
        var gantt = new Plugins.Gantt.GanttConfiguration();
        // The dependencies query is the only query given a connector here, so the Gantt package
        // must report exactly Links.
        gantt.DependenciesQuery.ConnectorName = "Links";
        var scheduler = new Plugins.Scheduler.SchedulerConfiguration();
        // Likewise only the scheduler's assignments query names a connector.
        scheduler.AssignmentsQuery.ConnectorName = "Links";
        foreach (var (package, configuration) in new (Plugins.Interfaces.IPluginPackage, Plugins.PluginConfiguration.IPluginConfiguration)[] {
            (new Plugins.Gantt.GanttPluginPackage(new Plugins.Common.Translations.ColumnsTranslationBuilder<Plugins.PluginConfiguration.DataSource.ColumnConfiguration>(keys), buttons, new Plugins.Common.Workflows.CustomButtonsWorkflowBuilder(), keys), gantt),
            (new Plugins.Scheduler.SchedulerPluginPackage(buttons, keys, new Plugins.Common.Workflows.CustomButtonsWorkflowBuilder()), scheduler) })
        {
            // Reading, remapping and reading again checks both directions on the same
            // configuration object.
            Assert.Equal(["Links"], package.GetAssociatedConnectors(configuration));
            package.SetAssociatedConnectors(configuration, new Dictionary<string, string> { ["Links"] = "Target" });
            // After mapping Links to Target, the same query must report Target.
            Assert.Equal(["Target"], package.GetAssociatedConnectors(configuration));
        }
    }

    /// <summary>
    /// Checks that the scheduler's pre-search builds the two overlap predicates in order: end at or
    /// after the window start, then start at or before the window end.
    /// </summary>
    [Fact]
    public void SchedulerPreSearchKeepsTasksThatOverlapTheWindow()
    {
        // a task overlaps 10:00-12:00 when it ends at or after 10:00 and starts at or before 12:00
        var search = new Elberix.Flow.Client.Portal2.Services.Plugins.Scheduler.SchedulerService().PrepareTasksPreSearch("Start", "End", new DateTime(2024, 3, 5, 10, 0, 0), new DateTime(2024, 3, 5, 12, 0, 0));
        // For a window from 10:00 to 12:00 the predicates read End gte the start time and Start
        // lte the end time, written in ISO form without an offset.
        Assert.Equal(["End gte 2024-03-05T10:00:00", "Start lte 2024-03-05T12:00:00"], search.Predicates.Select(p => $"{p.Key} {p.Operator} {p.Value}"));
    }
}

/// <summary>
/// Portal2 migrations (011) run against a unit of work that hands out the given portlets.
/// </summary>
public class Portal2MigrationTests
{
    /// <summary>
    /// A proxy that answers every interface call with the result of Answer, whatever the method or
    /// arguments.
    /// </summary>
    public class Answering : System.Reflection.DispatchProxy
    {
        public Func<object> Answer;

        protected override object Invoke(System.Reflection.MethodInfo method, object[] args) => Answer();
    }

    /// <summary>
    /// Creates a T whose every method returns the given object; the cast through object reaches the
    /// proxy's Answer field.
    /// </summary>
    private static T Returning<T>(object result)
    {
        var proxy = System.Reflection.DispatchProxy.Create<T, Answering>();
        ((Answering)(object)proxy).Answer = () => result;
        return proxy;
    }

    /// <summary>
    /// Runs the scheduler colour migration against three portlets and checks that missing and empty
    /// configurations stay as they were while a colour list becomes a colour rule.
    /// </summary>
    [Fact]
    public void SchedulerColourMigrationSkipsPortletsWithoutConfigurationAndConvertsTheOthers()
    {
        var empty = new Elberix.Flow.Client.Portal2.DAL.Entities.Portlet { PortletType = "Scheduler" };
        var blank = new Elberix.Flow.Client.Portal2.DAL.Entities.Portlet { PortletType = "Scheduler", Configuration = "" };
        var configured = new Elberix.Flow.Client.Portal2.DAL.Entities.Portlet { PortletType = "Scheduler",
            Configuration = "{\"ResourcesColor\":[{\"ResourceKey\":\"Room A\",\"Color\":\"#ff0000\"}],\"ResourcesDataSource\":{\"ResourceTitleColumnName\":\"Name\"}}" };
        // The repository proxy hands out the three portlets as a queryable for any call made on
        // it.
        var portlets = Returning<Elberix.Flow.Client.Portal2.DAL.Repositories.IRepositoryBase<Elberix.Flow.Client.Portal2.DAL.Entities.Portlet>>(new[] { empty, blank, configured }.AsQueryable());

        // Every unit-of-work call returns the repository proxy, so the migration reaches the
        // portlets whatever accessor it uses.
        new Elberix.Flow.Client.Portal2.MigrationEngine.Migrations.Migration1705336147(Returning<Elberix.Flow.Client.Portal2.DAL.Repositories.IPortalUnitOfWork>(portlets)).Execute();

        // Null and empty configurations are skipped, and each keeps its original value.
        Assert.Null(empty.Configuration);
        Assert.Equal("", blank.Configuration);
        var rule = Newtonsoft.Json.JsonConvert.DeserializeObject<Plugins.Scheduler.SchedulerConfiguration>(configured.Configuration).ResourceColorRules.Single();
        // The single rule takes its field from ResourceTitleColumnName, its value from
        // ResourceKey, and its colour from Color.
        Assert.Equal(("Name", "Room A", "#ff0000"), (rule.Field, rule.Value, rule.Color));
    }
}
