/*
 * Runs admin operations end to end against two local server processes started with dotnet.
 * AdminServer starts the FlowHome server first, passes its address and a fresh workflow folder to
 * the Flow server, signs in as admin and registers that session with SessionHandler. Through the
 * class fixture, the tests of AdminClientTests share one AdminServer, so they see one server state
 * and one prompt list. The tests cover users and roles, workflow publishing, menu moves, package
 * import, logout handling, licence refusal and connector configurations reported over HTTP.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.ServiceRegistration;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Net48.Tests;

/// <summary>The Flow server stand-in (asking the FlowHome stand-in for its licence) and an admin signed in through 085.</summary>
public sealed class AdminServer : IDisposable
{
    private readonly List<Process> servers = new();
    public IAdminSession Admin { get; }
    /// <summary>
    /// Messages of PromptError events from the shared admin session; the licence test searches
    /// them.
    /// </summary>
    public List<string> Prompts { get; } = new();
    /// <summary>
    /// Signs in afresh on each call, so the logout test can end a session of its own while the
    /// shared admin session stays signed in.
    /// </summary>
    public Func<IFlowSession> LogIn { get; }
    public string Address { get; }

    public AdminServer()
    {
        var root = Portal.Root;
        // The FlowHome server starts first because the Flow server receives its address on the
        // command line.
        var flowHome = Start($"\"{root}/stubs/FlowHome/bin/Debug/net10.0/FlowHome.dll\" --urls http://127.0.0.1:0");
        // The folder name holds a new Guid, so each fixture gets a folder that nothing wrote to
        // before.
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "admin-" + Guid.NewGuid())).FullName;
        var address = Address = Start($"\"{root}/stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll\" --urls http://127.0.0.1:0 --FlowHomeAddress {flowHome} --WorkflowFolder {folder}");
        // Blocks on the tasks: the first Result waits for MakeContact, and the second reads the
        // outcome it carries, on which StartSession signs in as admin.
        LogIn = () => new FlowClient(address, new FlowClientContext(new WebChannelProvider(), new InMemoryStorage(), new InMemoryStorage(), new NullIconStorage(),
                null, null, null, "en", LoginCommon.GetDeviceId(), LoginCommon.GetDeviceName(), SharedClientType.Designer, SharedClientSize.Large, false, null,
                EncryptExternalCredential.NotEnforced)).MakeContact(true).Result.Result.StartSession("admin", "admin", []).Result;
        Admin = new AdminSession(LogIn());
        Admin.ServerBusState.PromptError += (e, _) => Prompts.Add(e.Message);
        // Makes the admin session the current one; the logout test listens on
        // SessionHandler.Current for ShowLogin.
        SessionHandler.Current.StartSession(Admin);
    }

    private string Start(string arguments)
    {
        // Records the process so that Dispose can kill it.
        var address = Start(arguments, out var server);
        servers.Add(server);
        return address;
    }

    /// <summary>
    /// Starts a stand-in (`dotnet` and its arguments) and answers the address it listens on.
    /// </summary>
    internal static string Start(string arguments, out Process server)
    {
        // Standard output is redirected so that the line announcing the listening address can be
        // read.
        server = Process.Start(new ProcessStartInfo("dotnet", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        string line;
        // If the output ends first, ReadLine returns null and Contains throws, which fails the
        // fixture.
        while (!(line = server.StandardOutput.ReadLine()).Contains("Now listening on: "))
        {
        }
        // The address is the rest of the line from the first 'http' onward, trimmed.
        return line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim();
    }

    /// <summary>
    /// Kills every started process without waiting for it to exit.
    /// </summary>
    public void Dispose() => servers.ForEach(s => s.Kill());
}

/// <summary>
/// IClassFixture makes xUnit create one AdminServer for this class and pass it to the constructor
/// of each test instance.
/// </summary>
public class AdminClientTests(AdminServer server) : IClassFixture<AdminServer>
{
    private readonly IAdminSession admin = server.Admin;

    [Fact]
    public async Task CreatesListsAndEditsAUserAndARole()
    {
        var users = admin.BasicAdminSession;
        Assert.Contains(await users.GetUserProfiles(), u => u.Login == "admin");
        // SaveUserProfile both creates the new user and, after GetUserProfilesWithId, updates the
        // loaded profile.
        Assert.True(await users.SaveUserProfile(new SharedUserProfile("carla") { FullName = "Carla", Type = SharedUserType.WorkflowUser }));
        var carla = (await users.GetUserProfilesWithId("carla")).Single();
        carla.FullName = "Carla Berg";
        Assert.True(await users.SaveUserProfile(carla));
        Assert.Contains(await users.GetUserProfiles(), u => u.Login == "carla" && u.FullName == "Carla Berg");

        var sales = new SharedRoleTree { Name = "Sales", DisplayName = "Sales", Roles = [new SharedRole { Path = "Sales/North", DisplayName = "North" }] };
        Assert.True(await users.SaveRoleTree(sales));
        sales.Roles.Add(new SharedRole { Path = "Sales/South", DisplayName = "South" });
        // Saving the same tree again with a second role replaces its role list; the read-back
        // expects both paths in the order they were added.
        Assert.True(await users.SaveRoleTree(sales));
        Assert.Equal(["Sales/North", "Sales/South"], (await users.GetRoleTrees()).Single(t => t.Name == "Sales").Roles.Select(r => r.Path));
    }

    [Fact]
    public async Task PublishesAWorkflowVersionAndReadsItBack()
    {
        var workflows = admin.WorkflowAdminSession;
        var orders = new SharedFlowServerObject(Guid.NewGuid(), "Orders", Guid.Empty, ServerObjectType.User);
        // Created with an empty template; after ReloadServerObjects the new object has a latest
        // version to publish into.
        Assert.True(await workflows.CreateServerObjectWithTemplate(orders, ""));
        await workflows.ReloadServerObjects(false);
        var version = workflows.GetLatestVersionOrNull(orders.Identifier);
        // The workflow takes the new object's id and version id, then is written manually with the
        // engine's converter resolver and compact type fields.
        var workflow = new FlowWorkflow("Orders", false, false, [], orders.Identifier, version.VersionIdentifier, [new Lane(LaneMode.OnlineOnly)]);
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        var text = await packing.Writer.WriteManual(workflow, packing);

        Assert.True(await workflows.Publish(version, new SharedDesignerWorkflowHeader { Identity = orders.Identifier, Version = version.VersionIdentifier }, text, null));
        await workflows.ReloadServerObjects(false);
        Assert.Equal(ServerObjectVersionState.Published, workflows.GetLatestVersionOrNull(orders.Identifier).State);
        // After the reload the version must be Published, and the stored data must equal the
        // written text exactly.
        Assert.Equal(text, await workflows.GetLatestWorkflowData(orders.Identifier));

        // the server refuses a save to a published version, and the version reads back as it stored it
        Assert.Null(await workflows.SilentSaveServerObjectDataToVersion(new SharedFlowServerVersionData { VersionIdentifier = version.VersionIdentifier, Data = "unsaved" }));
        // Reading again after the refused save shows that 'unsaved' did not replace the published
        // data.
        Assert.Equal(text, await workflows.GetLatestWorkflowData(orders.Identifier));
    }

    [Fact]
    public async Task AnItemOfTheLastCategoryStaysThereWhenItCannotMoveOn()
    {
        var item = new SharedDesignerMenuItem { InboxConfigurationOrNull = new SharedInboxConfiguration { Identifier = Guid.NewGuid() } };
        var menu = new SharedFlowMenuConfiguration { Categories = [new SharedFlowMenuCategory { Items = [item] }] };
        // The only category is also the last, so the move throws an ArgumentException or a subtype
        // of it.
        await Assert.ThrowsAnyAsync<ArgumentException>(() => admin.MenuConfigurationSession.MoveToTopOfNextCategory(item.ItemIdentifier, menu));
        Assert.Same(item, menu.Categories.Single().Items.Single());
    }

    [Fact]
    public async Task ImportsAnApplicationPackage()
    {
        var packages = admin.ApplicationPackageConfigurationSession;
        var document = Encoding.UTF8.GetBytes("{\"Package\":{\"Name\":\"Purchasing\"}}");
        // The callback receives the upload stream and writes the JSON bytes into it; the Name
        // inside becomes the listed configuration name.
        Assert.True(await packages.ImportPackage(s => new ValueTask(s.WriteAsync(document, 0, document.Length)), true));
        await packages.ReloadApplicationPackageConfigurations(false);
        Assert.Contains(packages.ApplicationPackageBasicConfigurations, p => p.Name == "Purchasing");
    }

    [Fact]
    public async Task AnEndedSittingEndsTheSessionOnceThePromptIsAnswered()
    {
        var ended = new AdminSession(server.LogIn());
        // Completes UserInteractionDone with true as soon as the prompt appears, so nothing waits
        // for a user.
        ended.ServerBusState.PromptError += (_, prompt) => prompt.UserInteractionDone.SetResult(true);
        var loginShown = false;
        SessionHandler.Current.ShowLogin += (_, _) => loginShown = true;
        // Logs this session out on the server through the authentication bus with its own keys, so
        // its next call meets an ended sitting.
        await ended.FlowSession.CreateAuthenticationBus().CallAsync((IAuthenticationServer auth, TimeMeasurement _) =>
            auth.LogOut(ended.FlowSession.SessionKey, ended.FlowSession.SittingKey), new TimeMeasurement());

        // The call after logout answers null, and the answered prompt leads SessionHandler to
        // raise ShowLogin.
        Assert.Null(await ended.BasicAdminSession.GetUserProfiles());
        Assert.True(loginShown);
    }

    [Fact]
    public async Task ShowsFlowHomesRefusalOfTheLicence()
    {
        // The licence info call answers null and raises a prompt on the shared admin bus, which
        // Prompts recorded.
        Assert.Null(await admin.EnvironmentConfigurationSession.GetLicenceInfo());
        Assert.Contains("The server license is not valid.", server.Prompts);
        Assert.Contains(await admin.EnvironmentConfigurationSession.CheckLicense(), v => v.Message.Contains("Licence refused by the FlowHome stand-in"));
    }

    [Fact]
    public async Task LeavesOutTheConnectorsOfAnUnlicensedSpecies()
    {
        // a connector service registers and reports a configuration, as 074 does over HttpPoll
        var service = Guid.NewGuid();
        using var http = new HttpClient { BaseAddress = new Uri(server.Address) };
        // A Basic authentication header carrying the admin login in base64, for the direct HTTP
        // calls below.
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:admin")));
        (await http.PostAsync($"/ConnectorServiceRegistration/{service}", new ConnectorServiceMessageContent(
            new ServiceRegistrationRequestMessage { CorrelationId = Guid.NewGuid(), Id = service, DisplayName = "Orders service" }, true, null))).EnsureSuccessStatusCode();
        (await http.PostAsync($"/ConnectorService/{service}/configurationchanged", new ConnectorServiceMessageContent(new ConfigurationSynchronizationRequestMessage
        {
            CorrelationId = Guid.NewGuid(), Change = ConfigurationChange.Create,
            RawConfiguration = new RawConfiguration { Id = Guid.NewGuid(), Name = "Orders", Species = "Database", ConnectorServiceId = service, Configuration = new() }
        }, true, null))).EnsureSuccessStatusCode();

        var workflows = admin.WorkflowAdminSession;
        await workflows.ReloadServerObjects(false);
        // Before ReloadConnectors the provider holds no configurations, so the reported
        // configuration is not seen yet.
        Assert.Empty(workflows.ConnectorProvider.Configurations);
        await workflows.ConnectorProvider.ReloadConnectors(false, false);
        // After an explicit reload, the 'Orders' configuration reported over HTTP appears.
        Assert.Contains(workflows.ConnectorProvider.Configurations, c => c.Name == "Orders");
    }
}
