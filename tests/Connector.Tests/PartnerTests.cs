/*
 * Runs the connector service against a locally started flow server host that it registers with and
 * polls over HTTP. Start boots that host on a free port with ConnectorPollWait set to 1, points
 * the service's first DefaultServer at it with admin credentials, and waits for two registrations
 * plus a pause. The tests then queue work on FlowServerState and wait for the answer with the same
 * correlation id. They also call the service's APIs with the key handed over at registration, or
 * relay a message through the server. Each test disposes both hosts at its end.
 */
using System.Net;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// The connector service with the Flow server stand-in as its HttpPoll partner (a DefaultServer).
/// </summary>
public class PartnerTests
{
    /// <summary>
    /// Registrations, queued work and relays in these tests are all keyed by this id, so it has to
    /// match the id the service registers under.
    /// </summary>
    internal static readonly Guid ServiceId = Guid.Parse("6f1c2f0e-3c59-4d4a-9a38-3f4f5d0c8e21");

    /// <summary>
    /// The extra settings are appended after the defaults, so a test can switch on options such as
    /// the design channel.
    /// </summary>
    private static async Task<(WebApplication, FlowServerState, ConnectorService)> Start(params string[] flowServerSettings)
    {
        var flowServer = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--ConnectorPollWait", "1", .. flowServerSettings]);
        await flowServer.StartAsync();
        var state = flowServer.Services.GetRequiredService<FlowServerState>();
        // DefaultServers:DefaultServer:0 is the first entry of a configuration array.
        // flowServer.Urls.First() is the address actually bound, which is known only after
        // StartAsync because port 0 was requested.
        var service = new ConnectorService("--DefaultServers:DefaultServer:0:Url", flowServer.Urls.First(),
            "--DefaultServers:DefaultServer:0:User", "admin", "--DefaultServers:DefaultServer:0:Password", "admin");
        // At start the service registers twice (on seeding its partners and when it starts
        // polling); each registration restarts its pollers, which cancels work they fetched.
        await ConnectorService.Eventually(() => Task.FromResult(state.RegistrationsOf(ServiceId)), n => n >= 2);
        // The fixed pause lets the poller restart caused by the second registration finish before
        // any test queues work.
        await Task.Delay(2000);
        return (flowServer, state, service);
    }

    /// <summary>
    /// Each call gets a fresh CorrelationId, which is what the answer is matched on. The
    /// configuration dictionary is empty.
    /// </summary>
    private static MiscOperationRequestMessage TestCredentials() => new()
    {
        CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = "admin", Operation = MiscOperation.TestCredentials,
        Request = new TestCredentialsRequest { Configuration = new Dictionary<Guid, string>() }
    };

    [Fact]
    public async Task PollsWorkFromTheFlowServerAndAnswersIt()
    {
        var (flowServer, state, service) = await Start();
        // The discards only hold both hosts so they are disposed at the end of the test; the web
        // app is disposed asynchronously.
        await using var _ = flowServer;
        using var __ = service;

        var misc = TestCredentials();
        state.EnqueueConnectorWork(ServiceId, "misc", misc);
        // The cast fails the test if the answer for this correlation id has another type. Forty
        // seconds bounds the whole poll-and-reply round trip.
        var answer = (MiscOperationResponseMessage)await state.WaitForConnectorAnswerAsync(misc.CorrelationId, TimeSpan.FromSeconds(40));
        Assert.False(answer.HasFailed, answer.ErrorMessage);
        Assert.IsType<TestCredentialsResponse>(answer.Response);

        // A Create change carrying an empty configuration dictionary; the test expects it to be
        // stored with no validation errors.
        var configuration = new ConfigurationSynchronizationRequestMessage
        {
            CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = "admin", Change = ConfigurationChange.Create, ChangedBy = "admin",
            RawConfiguration = new RawConfiguration { Id = Guid.NewGuid(), Name = "files", Configuration = new Dictionary<Guid, string>() }
        };
        state.EnqueueConnectorWork(ServiceId, "configuration", configuration);
        var stored = (ConfigurationSynchronizationResponseMessage)await state.WaitForConnectorAnswerAsync(configuration.CorrelationId, TimeSpan.FromSeconds(40));
        Assert.False(stored.HasFailed, stored.ErrorMessage);
        Assert.Empty(stored.ValidationErrors);

        // The Flow server reads the configurations with the API key it was given at registration.
        var registration = state.ConnectorServices[ServiceId].Request;
        // The service's own configuration OData set, read as the remote server would read it.
        var odata = new HttpRequestMessage(HttpMethod.Get, "/api/configuration/odata/ConnectorConfigurationSet");
        odata.Headers.Add(registration.ApiKeyHeader, registration.ApiKey);
        var set = await service.Client.SendAsync(odata);
        Assert.Equal(HttpStatusCode.OK, set.StatusCode);
        // The set must hold at least one object, namely the configuration stored just above.
        Assert.Contains("\"value\":[{", await set.Content.ReadAsStringAsync());
        // The same request with a wrong value in the API key header must be refused with 401.
        var wrongKey = new HttpRequestMessage(HttpMethod.Get, "/api/configuration/odata/ConnectorConfigurationSet");
        wrongKey.Headers.Add(registration.ApiKeyHeader, "wrong");
        Assert.Equal(HttpStatusCode.Unauthorized, (await service.Client.SendAsync(wrongKey)).StatusCode);

        // This service runs no executions itself: the fetched request waits in its execution queue.
        state.EnqueueConnectorWork(ServiceId, "execution", new ExecutionRequestMessage { CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = "admin", ConnectorId = Guid.NewGuid() });
        var basic = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("admin:" + service.AdminPassword));
        // The fetched request reaches the execution queue at some later time, so the Execution
        // queue row is re-read until its Length is 1. The assertion then checks the text
        // Eventually returned.
        var queues = await ConnectorService.Eventually(async () =>
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/api/queue/odata/QueueSet?$filter=Name eq 'Execution'");
            request.Headers.Authorization = new("Basic", basic);
            return await (await service.Client.SendAsync(request)).Content.ReadAsStringAsync();
        }, s => s.Contains("\"Length\":1"));
        Assert.Contains("\"Length\":1", queues);
    }

    [Fact]
    public async Task RelayedMessageIsHandled()
    {
        // ConnectorDesignChannel is switched on in the server's settings for this test only.
        var (flowServer, state, service) = await Start("--ConnectorDesignChannel", "true");
        await using var _ = flowServer;
        using var __ = service;

        using var client = new HttpClient();
        // The relay round trip must give the same kind of credentials-test answer as the polled
        // path in the other test.
        var answer = (MiscOperationResponseMessage)await state.RelayToConnectorAsync(ServiceId, TestCredentials(), client);
        Assert.False(answer.HasFailed, answer.ErrorMessage);
        Assert.IsType<TestCredentialsResponse>(answer.Response);

        // A relay address naming no partner is refused.
        var stranger = await service.Client.PostAsync($"/api/relay/{Guid.NewGuid()}", new StringContent("<x/>", System.Text.Encoding.UTF8, "application/xml"));
        Assert.Equal(HttpStatusCode.Unauthorized, stranger.StatusCode);
    }
}
