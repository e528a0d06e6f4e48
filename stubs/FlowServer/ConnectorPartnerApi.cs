// Stand-in for the Flow server (part of stubs/FlowServer): its side of the connector services' HttpPoll integration (074): registration
// (POST /ConnectorServiceRegistration/{serviceId}), one request endpoint per channel that a service
// polls (GET, 204 when there is no work within --ConnectorPollWait seconds, default 5), one
// response endpoint per channel it posts its answers to, the configuration changes it pushes (a credential
// check's throwaway configuration is answered, not kept) and its
// unregistration. Channels: execution, configuration,
// metadata, misc; with --ConnectorDesignChannel true the registration hands out the design (relay)
// channel instead of configuration, metadata and misc, as a Flow server with a design channel does.
// Messages travel as ConnectorServiceMessage XML, their payload encrypted with the receiver's public
// RSA key (this stand-in makes its own key pair at start). Work is put in with EnqueueConnectorWork
// and answers are read with WaitForConnectorAnswerAsync; RelayToConnectorAsync posts a relayed
// message to a registered service's api/relay/{partnerId} and returns its answer.
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading.Channels;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.ServiceRegistration;

public static class ConnectorPartnerApi
{
    /// <summary>The channels and the answer type each carries.</summary>
    public static readonly Dictionary<string, Type> Channels = new()
    {
        ["execution"] = typeof(ExecutionResponseMessage),
        ["configuration"] = typeof(ConfigurationSynchronizationResponseMessage),
        ["metadata"] = typeof(MetadataResponseMessage),
        ["misc"] = typeof(MiscOperationResponseMessage),
        ["design"] = typeof(RelayMessageResponse)
    };

    public static void MapConnectorPartner(this WebApplication app)
    {
        var server = app.Services.GetRequiredService<FlowServerState>();
        app.MapPost("/ConnectorServiceRegistration/{serviceId:guid}", async (HttpContext context, Guid serviceId) =>
            await server.RegisterConnectorService(context, serviceId));
        app.MapGet("/ConnectorService/{serviceId:guid}/{channel}/request", async (HttpContext context, Guid serviceId, string channel) =>
            await server.HandOutConnectorWork(context, serviceId, channel));
        app.MapPost("/ConnectorService/{serviceId:guid}/configurationchanged", async (HttpContext context, Guid serviceId) =>
            await server.TakeConfigurationChange(context, serviceId));
        app.MapPost("/ConnectorService/{serviceId:guid}/unregister", (Guid serviceId) =>
            server.UnregisterConnectorService(serviceId));
        app.MapPost("/ConnectorService/{serviceId:guid}/{channel}/response", async (HttpContext context, Guid serviceId, string channel) =>
            await server.TakeConnectorAnswer(context, serviceId, channel));
    }
}

/// <summary>A connector service as it registered.</summary>
public record ConnectorRegistration(ServiceRegistrationRequestMessage Request, string User);

public partial class FlowServerState
{
    private readonly RSA connectorKeys = RSA.Create();
    private readonly ConcurrentDictionary<Guid, ConnectorRegistration> connectorServices = new();
    private readonly ConcurrentDictionary<(Guid, string), Channel<MessageBase>> connectorWork = new();
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<MessageBase>> connectorAnswers = new();
    private readonly ConcurrentQueue<ConfigurationSynchronizationRequestMessage> configurationChanges = new();

    /// <summary>The configuration changes the connector services pushed, oldest first.</summary>
    public IEnumerable<ConfigurationSynchronizationRequestMessage> ConfigurationChanges => configurationChanges;

    public IReadOnlyDictionary<Guid, ConnectorRegistration> ConnectorServices => connectorServices;

    private readonly ConcurrentDictionary<Guid, int> registrations = new();

    /// <summary>How often a service registered (a service registers again when it starts polling).</summary>
    public int RegistrationsOf(Guid serviceId) => registrations.GetValueOrDefault(serviceId);

    private string ServerPrivateKey => connectorKeys.ToXmlString2(true);

    private Channel<MessageBase> WorkOf(Guid serviceId, string channel) => connectorWork.GetOrAdd((serviceId, channel), _ => Channel.CreateUnbounded<MessageBase>());

    /// <summary>Queues a request for a connector service; it fetches it on its next poll of the channel.</summary>
    public void EnqueueConnectorWork(Guid serviceId, string channel, MessageBase request)
    {
        connectorAnswers.TryAdd(request.CorrelationId, new TaskCompletionSource<MessageBase>(TaskCreationOptions.RunContinuationsAsynchronously));
        WorkOf(serviceId, channel).Writer.TryWrite(request);
    }

    /// <summary>The answer a connector service posted for the request with this correlation id.</summary>
    public async Task<MessageBase> WaitForConnectorAnswerAsync(Guid correlationId, TimeSpan timeout)
    {
        var answer = connectorAnswers.GetOrAdd(correlationId, _ => new TaskCompletionSource<MessageBase>(TaskCreationOptions.RunContinuationsAsynchronously));
        return await answer.Task.WaitAsync(timeout);
    }

    public async Task<IResult> RegisterConnectorService(HttpContext context, Guid serviceId)
    {
        var message = ReadConnectorMessage(await ReadBody(context));
        var request = message.GetPayload<ServiceRegistrationRequestMessage>(ServerPrivateKey);
        var user = BasicUser(context);
        if (user == null)
            return Results.Unauthorized();
        connectorServices[serviceId] = new ConnectorRegistration(request, user);
        registrations.AddOrUpdate(serviceId, 1, (_, n) => n + 1);

        var baseUrl = $"{context.Request.Scheme}://{context.Request.Host}/ConnectorService/{serviceId}";
        string Request(string channel) => $"{baseUrl}/{channel}/request";
        string Response(string channel) => $"{baseUrl}/{channel}/response";
        var design = configuration.GetValue<bool>("ConnectorDesignChannel");
        var response = new ServiceRegistrationResponseMessage
        {
            CorrelationId = request.CorrelationId,
            CreationTime = DateTime.UtcNow,
            RegistrationSuccessful = true,
            ServerName = "Flow server stand-in",
            ServerVersion = typeof(FlowServerState).Assembly.GetName().Version?.ToString(3),
            ServerPublicKey = connectorKeys.ToXmlString2(false),
            ConfigurationUpdateEndpoint = $"{baseUrl}/configurationchanged",
            UnregisterEndpoint = $"{baseUrl}/unregister",
            ExecutionRequestEndpoint = Request("execution"),
            ExecutionResponseEndpoint = Response("execution"),
            ConfigurationUpdateRequestEndpoint = design ? null : Request("configuration"),
            ConfigurationUpdateResponseEndpoint = design ? null : Response("configuration"),
            MetadataRequestEndpoint = design ? null : Request("metadata"),
            MetadataResponseEndpoint = design ? null : Response("metadata"),
            MiscellaneousRequestEndpoint = design ? null : Request("misc"),
            MiscellaneousResponseEndpoint = design ? null : Response("misc"),
            DesignRequestEndpoint = design ? Request("design") : null,
            DesignResponseEndpoint = design ? Response("design") : null
        };
        return ConnectorReply(ConnectorServiceMessage.CreateMessage(response, request.PublicKey, false));
    }

    public async Task<IResult> HandOutConnectorWork(HttpContext context, Guid serviceId, string channel)
    {
        if (!connectorServices.TryGetValue(serviceId, out var service) || !ConnectorPartnerApi.Channels.ContainsKey(channel))
            return Results.NotFound();
        if (BasicUser(context) != service.User)
            return Results.Unauthorized();
        using var wait = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
        wait.CancelAfter(TimeSpan.FromSeconds(configuration.GetValue("ConnectorPollWait", 5)));
        try
        {
            var request = await WorkOf(serviceId, channel).Reader.ReadAsync(wait.Token);
            return ConnectorReply(ConnectorServiceMessage.CreateMessage(request, service.Request.PublicKey, false));
        }
        catch (OperationCanceledException)
        {
            return Results.NoContent();
        }
    }

    public async Task<IResult> TakeConnectorAnswer(HttpContext context, Guid serviceId, string channel)
    {
        if (!connectorServices.ContainsKey(serviceId) || !ConnectorPartnerApi.Channels.TryGetValue(channel, out var answerType))
            return Results.NotFound();
        var message = ReadConnectorMessage(await ReadBody(context));
        var getPayload = typeof(ConnectorServiceMessage).GetMethod(nameof(ConnectorServiceMessage.GetPayload), new[] { typeof(string), typeof(IEnumerable<Type>) })!.MakeGenericMethod(answerType);
        var answer = (MessageBase)getPayload.Invoke(message, new object[] { ServerPrivateKey, null })!;
        connectorAnswers.GetOrAdd(answer.CorrelationId, _ => new TaskCompletionSource<MessageBase>(TaskCreationOptions.RunContinuationsAsynchronously)).TrySetResult(answer);
        return Results.Ok();
    }

    public async Task<IResult> TakeConfigurationChange(HttpContext context, Guid serviceId)
    {
        if (!connectorServices.ContainsKey(serviceId))
            return Results.NotFound();
        if (BasicUser(context) == null)
            return Results.Unauthorized();
        // The connector service's credential check (its Flow-server edit page) sends a throwaway
        // configuration by "Test Credentials": it is answered, not kept.
        var change = ReadConnectorMessage(await ReadBody(context)).GetPayload<ConfigurationSynchronizationRequestMessage>(ServerPrivateKey);
        if (change.ChangedBy != "Test Credentials")
            configurationChanges.Enqueue(change);
        return Results.Ok();
    }

    public IResult UnregisterConnectorService(Guid serviceId)
        => connectorServices.TryRemove(serviceId, out _) ? Results.Ok() : Results.NotFound();

    /// <summary>
    /// Posts a message, wrapped in a RelayMessage, to a registered service's relay address (the
    /// design endpoint it announced) with its API key, and returns the wrapped answer.
    /// </summary>
    public async Task<MessageBase> RelayToConnectorAsync(Guid serviceId, MessageBase inner, HttpClient client)
    {
        var relay = new RelayMessage { CorrelationId = inner.CorrelationId, CreationTime = DateTime.UtcNow, ConnectorId = serviceId, Origin = "Flow server stand-in" };
        typeof(RelayMessage).GetMethods().Single(m => m.Name == nameof(RelayMessage.AddMessage) && m.IsGenericMethod)
            .MakeGenericMethod(inner.GetType()).Invoke(relay, new object[] { inner, null });
        return (await PostRelayAsync(serviceId, relay, client)).Message.GetMessage();
    }

    /// <summary>Posts the relay message to the service's relay address and returns its answer.</summary>
    public async Task<RelayMessageResponse> PostRelayAsync(Guid serviceId, RelayMessage relay, HttpClient client)
    {
        var service = connectorServices[serviceId].Request;
        using var post = new HttpRequestMessage(HttpMethod.Post, service.DesignEndpoint) { Content = new ConnectorServiceMessageContent(relay, false, service.PublicKey) };
        if (!string.IsNullOrEmpty(service.ApiKeyHeader))
            post.Headers.Add(service.ApiKeyHeader, service.ApiKey);
        using var reply = await client.SendAsync(post);
        reply.EnsureSuccessStatusCode();
        return ConnectorServiceMessage.DeserializePayloadFromStream<RelayMessageResponse>(await reply.Content.ReadAsStreamAsync(), ServerPrivateKey);
    }

    private static async Task<byte[]> ReadBody(HttpContext context)
    {
        using var body = new MemoryStream();
        await context.Request.Body.CopyToAsync(body);
        return body.ToArray();
    }

    private static ConnectorServiceMessage ReadConnectorMessage(byte[] body)
        => (ConnectorServiceMessage)new DataContractSerializer(typeof(ConnectorServiceMessage)).ReadObject(new MemoryStream(body))!;

    private static IResult ConnectorReply(ConnectorServiceMessage message)
    {
        var xml = new MemoryStream();
        new DataContractSerializer(typeof(ConnectorServiceMessage)).WriteObject(xml, message);
        return Results.Bytes(xml.ToArray(), "application/xml");
    }

    /// <summary>The user of an HTTP Basic header naming one of this server's users with the right password.</summary>
    private string BasicUser(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            return null;
        var text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(header[6..].Trim()));
        var colon = text.IndexOf(':');
        if (colon < 0)
            return null;
        var (login, password) = (text[..colon], text[(colon + 1)..]);
        return users.Any(u => u.Login == login && u.Password == password) ? login : null;
    }
}
