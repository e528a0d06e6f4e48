/*
 * Exercises the client's login path against an in-process Flow server that listens on a free
 * loopback port and knows one user, anna with password secret. Each test gets a fresh client
 * context and contact through Contact, then starts, restores or ends a session on it. The fixture
 * is shared by the whole class, so the server and any sessions it holds outlive single tests. The
 * last test instead checks the web channel's header mode against a throwaway echo endpoint.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Storage;
using Microsoft.AspNetCore.Builder;

namespace Client.Tests;

/// <summary>
/// The Flow server stand-in on 127.0.0.1 with one user from its settings.
/// </summary>
public sealed class FlowServerFixture : IAsyncLifetime
{
    private WebApplication server;

    public string Address { get; private set; }

    public async Task InitializeAsync()
    {
        // Port 0 lets the system pick a free port, and Address is read back from Urls only after
        // StartAsync, so it stays null until InitializeAsync has finished.
        server = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--Users:0:Login=anna", "--Users:0:Password=secret"]);
        await server.StartAsync();
        Address = server.Urls.First();
    }

    public async Task DisposeAsync() => await server.DisposeAsync();
}

public class LoginTests(FlowServerFixture server) : IClassFixture<FlowServerFixture>
{
    private async Task<FlowServerContact> Contact()
    {
        var context = new FlowClientContext(new WebChannelProvider(), new InMemoryStorage(), new InMemoryStorage(), new NullIconStorage(),
            null, null, null, "en", "device-1", "tests", SharedClientType.Web, SharedClientSize.Large, false, null, EncryptExternalCredential.NotEnforced);
        // The awaited value wraps the contact, and its Result is the object that StartSession and
        // RestoreSession are called on.
        var contact = await new FlowClient(server.Address, context).MakeContact(true);
        return contact.Result;
    }

    [Fact]
    public async Task LogsInWithUserNameAndPassword()
    {
        var session = await (await Contact()).StartSession("anna", "secret", []);

        Assert.Equal("anna", session.Login);
        Assert.NotEqual(Guid.Empty, session.SittingKey);
    }

    [Fact]
    public async Task WrongPasswordIsRefusedWithTheClientsError()
    {
        var contact = await Contact();

        var error = await Assert.ThrowsAsync<FlowClientUserMessageException>(() => contact.StartSession("anna", "wrong", []));
        Assert.True(error.IsServerFailureError);
    }

    [Fact]
    public async Task RestoresASavedSessionAndLogsOut()
    {
        var contact = await Contact();
        var sittingKey = (await contact.StartSession("anna", "secret", [])).SittingKey.ToString();

        var restored = await contact.RestoreSession(sittingKey);
        Assert.Equal("anna", restored.Login);

        // After LogOut the same sitting key must no longer restore a session, which the next
        // assertion checks.
        await RootTimeMeasurement.MeasureAsync(m => restored.CreateAuthenticationBus().CallAsync((auth, _) => auth.LogOut(restored.SessionKey, restored.SittingKey), m));
        await Assert.ThrowsAsync<FlowClientUserMessageException>(() => contact.RestoreSession(sittingKey));
    }

    [Fact]
    public async Task ChannelAskedForHeadersSendsThePostParametersAsHeaders()
    {
        await using var echo = WebApplication.Create(["--urls", "http://127.0.0.1:0"]);
        // The endpoint answers with the name header and the raw query string joined by a bar, so
        // "anna|" shows that the parameter arrived as a header and not in the query.
        echo.MapPost("/echo", (Microsoft.AspNetCore.Http.HttpRequest request) => $"{request.Headers["name"]}|{request.QueryString}");
        await echo.StartAsync();

        using var response = await new WebChannelProvider().CreateRemoteChannel(echo.Urls.First(), true)
            .Post("echo", new Dictionary<string, string> { ["name"] = "anna" }, _ => Task.CompletedTask);

        Assert.Equal("anna|", new StreamReader(response.ResponseBody).ReadToEnd());
    }
}
