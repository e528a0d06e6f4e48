/*
 * Gives the AD connector tests one shared environment, started in order by InitializeAsync and
 * torn down in reverse by DisposeAsync. The Flow server records the connector's registration,
 * which supplies the API key header and value that Post sends. Configurations reach the connector
 * as work queued on the Flow server under ServiceId. Each must be answered, matched by its
 * correlation id, before any test runs.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Execution;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// slapd with tests/AD.Tests/directory (the one AD_TEST_LDAP names, "host:port", else one started on a
/// free port), the Flow server stand-in and the AD connector service (064) started as the README says,
/// registered with it; configurations "ad" (the whole directory), "source" (ou=Source) and "target"
/// (ou=Imported). Post calls the service's OData actions with the partner API key the Flow server got.
/// </summary>
public sealed class AdDirectory : IAsyncLifetime
{
    /// <summary>
    /// Registrations and queued work on the Flow server are looked up under this id, so it has to
    /// be the id the connector registers with.
    /// </summary>
    private static readonly Guid ServiceId = Guid.Parse("3d0f7a52-9b1e-4c6a-8f43-2a7c5e91b604");
    /// <summary>
    /// Set only when this fixture starts slapd itself. It stays null when AD_TEST_LDAP names a
    /// running directory, so DisposeAsync kills nothing then.
    /// </summary>
    private Process slapd;
    private WebApplication flowServer;
    private (string Header, string Key) apiKey;

    public ConnectorService Service { get; private set; }
    public string Server { get; private set; }

    public async Task InitializeAsync()
    {
        Server = Environment.GetEnvironmentVariable("AD_TEST_LDAP");
        if (string.IsNullOrEmpty(Server))
        {
            // Binding to port 0 lets the system pick a free loopback port, which is read and then
            // released so slapd.sh can take it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Server = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = Process.Start(new ProcessStartInfo("bash") { ArgumentList = { Path.Combine(AppContext.BaseDirectory, "slapd.sh"), Server.Split(':')[1] }, RedirectStandardOutput = true })!;
            // The script's output, trimmed, must be slapd's process id, or int.Parse throws.
            slapd = Process.GetProcessById(int.Parse((await start.StandardOutput.ReadToEndAsync()).Trim()));
        }
        flowServer = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--ConnectorPollWait", "1"]);
        await flowServer.StartAsync();
        var state = flowServer.Services.GetRequiredService<FlowServerState>();
        Service = new ConnectorService(typeof(Elberix.Connector.AD.Program).Assembly, "--DefaultServers:DefaultServer:0:Url", flowServer.Urls.First(),
            "--DefaultServers:DefaultServer:0:User", "admin", "--DefaultServers:DefaultServer:0:Password", "admin");
        // Waits until the Flow server has counted at least two registrations from the connector
        // before its request is read.
        await ConnectorService.Eventually(() => Task.FromResult(state.RegistrationsOf(ServiceId)), n => n >= 2);
        await Task.Delay(2000);
        var registration = state.ConnectorServices[ServiceId].Request;
        apiKey = (registration.ApiKeyHeader, registration.ApiKey);
        foreach (var (name, path) in new[] { ("ad", ""), ("source", "ou=Source,"), ("target", "ou=Imported,") })
        {
            var configuration = new ConfigurationSynchronizationRequestMessage
            {
                CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = "admin", Change = ConfigurationChange.Create, ChangedBy = "admin",
                RawConfiguration = new RawConfiguration
                {
                    Id = Guid.NewGuid(), Name = name, Configuration = new Dictionary<Guid, string>
                    {
                        [Guid.Parse("B895E886-582D-4081-A52B-CD451AA8F9B3")] = $"LDAP://{Server}/{path}dc=elberix,dc=test",
                        [Guid.Parse("52191183-FBF5-46A6-B3F9-CD509ACB0DCC")] = Server,
                        [Guid.Parse("371C2FFC-A7BF-439B-BA97-D9AFB2F4212E")] = "cn=admin,dc=elberix,dc=test",
                        [Guid.Parse("930FA2CF-29CC-4602-B52E-5A8C61373A27")] = "secret"
                    }
                }
            };
            state.EnqueueConnectorWork(ServiceId, "configuration", configuration);
            // Each configuration's answer is awaited before the next is queued, and a failed
            // answer fails the fixture with the connector's error message.
            var stored = (ConfigurationSynchronizationResponseMessage)await state.WaitForConnectorAnswerAsync(configuration.CorrelationId, TimeSpan.FromSeconds(40));
            Assert.False(stored.HasFailed, stored.ErrorMessage);
        }
    }

    /// <summary>Posts an action's parameters (JSON) to api/{area}.svc/{action}; the answer's status and body.</summary>
    public async Task<(HttpStatusCode Status, JsonNode Body)> Post(string area, string action, string parameters, string configuration = "ad")
    {
        // parameters is spliced in unescaped as the object's remaining members. For example,
        // "input":{"Username":"bjones"} gives
        // {"connectorConfiguration":"ad","input":{"Username":"bjones"}}.
        var request = new HttpRequestMessage(HttpMethod.Post, $"/api/{area}.svc/{action}")
        {
            Content = new StringContent($"{{\"connectorConfiguration\":\"{configuration}\",{parameters}}}", Encoding.UTF8, "application/json")
        };
        request.Headers.Add(apiKey.Header, apiKey.Key);
        var response = await Service.Client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        // An empty body yields a null Body instead of a parse error.
        return (response.StatusCode, text.Length == 0 ? null : JsonNode.Parse(text));
    }

    public async Task DisposeAsync()
    {
        Service?.Dispose();
        if (flowServer != null)
            await flowServer.DisposeAsync();
        slapd?.Kill();
    }
}

/// <summary>
/// Every test class marked [Collection("directory")] shares one AdDirectory, so the directory and
/// services start once for all of them.
/// </summary>
[CollectionDefinition("directory")]
public class DirectoryCollection : ICollectionFixture<AdDirectory>;
