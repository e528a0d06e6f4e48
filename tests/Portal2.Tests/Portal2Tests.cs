using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;

namespace Portal2.Tests;

/// <summary>
/// Starts the two stand-ins in-process and the built Portal2 program as a process, the way the
/// README says, with a fresh data folder.
/// </summary>
public sealed class Portal2Host : IAsyncLifetime
{
    private readonly List<WebApplication> standIns = new();
    private Process portal;

    public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "portal2-tests-" + Guid.NewGuid().ToString("N"));
    public string Address { get; private set; }
    public HttpClient Client { get; private set; }

    public async Task InitializeAsync()
    {
        var flowServer = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--Connectors:0:Name=Db", "--Connectors:0:ServerType=MicrosoftSqlServer",
            $"--Connectors:0:ConnectionString=Data Source={Path.Combine(DataPath, "connector.db")}"]);
        await flowServer.StartAsync();
        var sessionService = Portal2SessionServiceStandIn.Create(["--urls", "http://127.0.0.1:0", "--FlowServerAddress", flowServer.Urls.First()]);
        await sessionService.StartAsync();
        standIns.AddRange([flowServer, sessionService]);

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Address = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();

        // tests/Portal2.Tests/bin/<Configuration>/net10.0 -> 057's own bin/<Configuration>/net10.0
        var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
        var program = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../057_ElberixFlowClientPortal2WebApi/bin", configuration, "net10.0"));
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = program, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var argument in new[] { "Elberix.Flow.Client.Portal2.Web.Api.dll", "--urls", Address, "--PortalDataPath", DataPath,
                     "--FlowServerAddress", flowServer.Urls.First(), "--Portal2SessionServiceAddress", sessionService.Urls.First() })
        {
            start.ArgumentList.Add(argument);
        }
        portal = Process.Start(start)!;
        portal.OutputDataReceived += (_, _) => { };
        portal.ErrorDataReceived += (_, _) => { };
        portal.BeginOutputReadLine();
        portal.BeginErrorReadLine();

        Client = new HttpClient { BaseAddress = new Uri(Address) };
        Client.DefaultRequestHeaders.Add("DEVICE_ID", "tests");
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
        throw new InvalidOperationException("Portal2 did not start.");
    }

    public async Task DisposeAsync()
    {
        if (portal is { HasExited: false })
        {
            portal.Kill(entireProcessTree: true);
            await portal.WaitForExitAsync();
        }
        foreach (var standIn in standIns)
        {
            await standIn.DisposeAsync();
        }
        Client?.Dispose();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, recursive: true);
    }

    /// <summary>
    /// Logs in through Sessions and returns a client that sends the session headers.
    /// </summary>
    public async Task<(HttpClient Client, JsonElement Session)> LogIn(string user, string password)
    {
        var reply = await Client.PostAsJsonAsync("/api/sessions", new { userName = user, password, language = "en" });
        Assert.True(reply.IsSuccessStatusCode, await reply.Content.ReadAsStringAsync());
        var session = await reply.Content.ReadFromJsonAsync<JsonElement>();
        var client = new HttpClient { BaseAddress = new Uri(Address) };
        client.DefaultRequestHeaders.Add("SITTING_KEY", session.GetProperty("sittingKey").GetString());
        client.DefaultRequestHeaders.Add("SESSION_KEY", session.GetProperty("sessionKey").GetString());
        client.DefaultRequestHeaders.Add("User", session.GetProperty("user").GetString());
        client.DefaultRequestHeaders.Add("Language", "en");
        client.DefaultRequestHeaders.Add("DEVICE_ID", "tests");
        return (client, session);
    }
}

public class Portal2Tests(Portal2Host host) : IClassFixture<Portal2Host>
{
    [Fact]
    public async Task StartCreatesAndMigratesTheDatabaseAndSwaggerAnswers()
    {
        Assert.True(File.Exists(Path.Combine(host.DataPath, "Database", "NGPortal.db")));
        var swagger = await host.Client.GetFromJsonAsync<JsonElement>("/swagger/v1/swagger.json");
        Assert.True(swagger.GetProperty("paths").TryGetProperty("/api/sessions", out _));
    }

    [Fact]
    public async Task LogInRestoreAndLogOutThroughSessions()
    {
        var (client, session) = await host.LogIn("admin", "admin");

        var restored = await client.GetFromJsonAsync<JsonElement>("/api/sessions/restoreSession");
        Assert.Equal(session.GetProperty("sittingKey").GetString(), restored.GetProperty("sittingKey").GetString());

        (await client.DeleteAsync("/api/sessions")).EnsureSuccessStatusCode();
        Assert.False((await client.GetAsync("/api/sessions/restoreSession")).IsSuccessStatusCode);
    }

    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        var reply = await host.Client.PostAsJsonAsync("/api/sessions", new { userName = "admin", password = "wrong" });
        Assert.Equal(HttpStatusCode.Forbidden, reply.StatusCode);
    }

    [Fact]
    public async Task RequestWithoutValidSittingIsRefused()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, "/api/navigationItems");
        request.Headers.Add("SITTING_KEY", Guid.NewGuid().ToString());
        var reply = await host.Client.SendAsync(request);
        Assert.Equal(HttpStatusCode.Unauthorized, reply.StatusCode);
    }

    [Fact]
    public async Task AdminActionWithoutAdminRightsIsRefused()
    {
        var (client, _) = await host.LogIn("user", "user");
        // NcAuthorize forbids through the "Windows" scheme, which only IIS provides: on Kestrel the refusal is a 500.
        Assert.False((await client.PostAsJsonAsync("/api/navigationItems", new { title = "Refused" })).IsSuccessStatusCode);
        Assert.DoesNotContain("Refused", await client.GetStringAsync("/api/navigationItems"));
    }

    [Fact]
    public async Task AdministratorAddsANavigationItemAndExportsIt()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var id = await (await client.PostAsJsonAsync("/api/navigationItems", new { title = "Orders" })).Content.ReadFromJsonAsync<int>();
        Assert.Contains("Orders", await client.GetStringAsync("/api/navigationItems"));

        var export = await client.PostAsJsonAsync("/api/exports", new { exportType = "NavigationItem", exportResult = new[] { new { id } } });
        Assert.True(export.IsSuccessStatusCode);
        Assert.NotEmpty(await export.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task TranslationsGoToExcelAndBack()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var excel = await client.GetByteArrayAsync("/api/translations/export?language=en");
        Assert.Equal((byte)'P', excel[0]);

        var form = new MultipartFormDataContent { { new ByteArrayContent(excel), "file", "translations.xlsx" } };
        (await client.PostAsync("/api/translations/import", form)).EnsureSuccessStatusCode();
    }

    [Fact]
    public async Task WorkflowsRunThroughTheSessionService()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var workflow = await (await client.PostAsJsonAsync("/api/workflows", new
        {
            name = "Orders", workflowTemplate = "DataSource", workflowType = "User", inputTableName = "Input", outputVariable = "Output",
            inputVariables = new[] { new { name = "Input", variableType = "Table", children = new[] { new { name = "Id" } } } }
        })).Content.ReadFromJsonAsync<Guid>();
        Assert.Contains(workflow.ToString(), await client.GetStringAsync("/api/workflows/false/true/false/false/false"));

        var data = await client.PostAsJsonAsync("/api/plugins/dataSources/execution",
            new { dataSourceType = "Workflow", workflowId = workflow, outputVariable = "Output", rowFilter = new { Id = 7 } });
        var rows = await data.Content.ReadAsStringAsync();
        Assert.Contains("\"id\":\"7\"", rows);

        var start = await (await client.PostAsJsonAsync("/api/workflows/execution/workflow", new { workflowId = workflow })).Content.ReadFromJsonAsync<JsonElement>();
        var job = start.GetProperty("jobIdentity").GetString();
        Assert.Contains(job, await client.GetStringAsync($"/api/plugins/inboxes/{workflow}"));
        Assert.True((await client.GetFromJsonAsync<JsonElement>($"/api/resume/{job}")).GetProperty("canCancel").GetBoolean());

        (await client.PostAsJsonAsync("/api/workflows/execution/cancel", new { jobIdentity = job })).EnsureSuccessStatusCode();
        Assert.True((await client.GetFromJsonAsync<JsonElement>($"/api/resume/{job}")).GetProperty("isCompleted").GetBoolean());
    }

    [Fact]
    public async Task QueryDataSourceRunsInTheSessionService()
    {
        var (client, _) = await host.LogIn("admin", "admin");
        var reply = await client.PostAsJsonAsync("/api/plugins/dataSources/execution",
            new { dataSourceType = "Database", connectorName = "Db", query = "select 2 as Two" });
        var result = await reply.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(2, result.GetProperty("rows")[0].GetProperty("Two").GetInt32());
    }

    [Fact]
    public async Task NotificationReachesTheHub()
    {
        var hub = new HubConnectionBuilder().WithUrl(host.Address + "/notifications").Build();
        var received = new TaskCompletionSource<JsonElement>();
        hub.On<JsonElement>("pushEvents", events => received.TrySetResult(events));
        await hub.StartAsync();

        (await host.Client.PostAsJsonAsync("/api/pushEvents", new { pushEventModels = new[] { new { action = "SendMessage", messageContent = "hello" } } }))
            .EnsureSuccessStatusCode();

        var events = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("hello", events[0].GetProperty("messageContent").GetString());
        await hub.DisposeAsync();
    }

    [Fact]
    public async Task ApplicationSettingsAndDiagnosticsAnswer()
    {
        var settings = await host.Client.GetFromJsonAsync<JsonElement>("/api/applicationSettings");
        Assert.False(settings.GetProperty("enableSSO").GetBoolean());
        Assert.True((await host.Client.GetAsync("/api/diagnostics")).IsSuccessStatusCode);
    }
}
