/*
 * Connects a client to the fixture's server and runs the environment info presenter, with the test
 * class as both view and QR code generator. Initialize and Started write into one string, and the
 * generator returns its input unchanged. The final text therefore holds name, version and address,
 * then the address again as the QR code.
 */
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Values;

namespace Presenter.Tests;

public class EnvironmentInfoTests(ServerFixture server) : IClassFixture<ServerFixture>, IEnvironmentInfoView<string>, IQrCodeGenerator<string>
{
    private string shown;

    /// <summary>
    /// Overwrites the text, so it must run before Started, which appends to it.
    /// </summary>
    public void Initialize(string serverName, string serverVersion, string serverUrl) => shown = $"{serverName} {serverVersion} {serverUrl}";
    public void Started(string qrCode) => shown += " qr:" + qrCode;
    public Task<string> Generate(string value) => Task.FromResult(value);

    [Fact]
    public async Task ShowsTheConnectedServer()
    {
        var client = await new Client().Start();
        await client.App.Connect(new FlowServerAddress(server.Address));
        var contact = client.State.ReadFlowServerContact().Otherwise(() => null);
        var presenter = new EnvironmentInfoPresenter<string>(new EnvironmentInfoBridge(contact), this);

        presenter.Enrol(this);
        presenter.OnInitialize.Start();
        await presenter.OnStarted.Run();

        var address = contact.FlowClient.ServerAddress;
        // The QR part equals the address because Generate echoes the value it is given.
        Assert.Equal($"{contact.ServerInfo.InstallationName} {contact.NcAssemblyVersion.VersionInfo} {address} qr:{address}", shown);
        Assert.StartsWith(server.Address, address);
    }
}
