/*
 * Builds an UnconnectedViewModel over the real presenter and REST bridge, with no PIN directory
 * and no scanner. It tries an empty address, then a malformed URL, then the shared server's
 * address. The first two attempts must each add one device message. The third must reach the login
 * view, store a server contact and add no further message.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Impl.Unconnected;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client;
using ElbeRix.Framework.Json;

namespace Presenter.Tests;

public class UnconnectedTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Connection history is saved under "connectionhistory" and keeps up to 5 entries; user ids
    /// are not persisted.
    /// </summary>
    private static UnconnectedViewModel Screen(Client client) =>
        new(new UnconnectedViewPresenter(client.App,
            new RestFlowCloudBridge(new JsonDotNetSerializer(), new Device.NoPinDirectory(), client.Device),
            client.Device, new UnconnectedViewStrings(client.Translations),
            FlowServerConnectionHistory.FromSaved(new PreferencesHistorySaver(client.Device, "connectionhistory", client.Device), 5),
            new Device.NoScanner(), new DeepLinkService(client.Device), client.Device,
            new RequestCredentialService<FlowSession>(client.Authentication, client.Device, client.Device), client.Device,
            new NonPersistentUserIdMemory(), client.Device));

    [Fact]
    public async Task RefusesEmptyAndMalformedAddressesThenConnects()
    {
        var client = await new Client().Start();
        var screen = Screen(client);
        var connected = false;
        screen.TransitionedToLoginView += (_, _) => connected = true;

        screen.ServerAddressOrPin = "";
        screen.ConnectCommand.Execute(null);
        // Waiting for the exact count keeps the two messages in attempt order for the comparison
        // below.
        await Device.Until(() => client.Device.Messages.Count == 1);
        screen.ServerAddressOrPin = "http://bad host";
        screen.ConnectCommand.Execute(null);
        await Device.Until(() => client.Device.Messages.Count == 2);
        // The empty entry yields the PIN message; the URL whose host contains a space yields the
        // translated invalid-address text.
        Assert.Equal(["No valid address found for PIN.", new UnconnectedViewStrings(client.Translations).InvalidAddress], client.Device.Messages);

        screen.ServerAddressOrPin = server.Address;
        screen.ConnectCommand.Execute(null);
        await Device.Until(() => connected);
        Assert.True(client.State.ReadFlowServerContact().IsSome());
        // Still two, so the successful connect added no message.
        Assert.Equal(2, client.Device.Messages.Count);
    }
}
