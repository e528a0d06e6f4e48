using System.Diagnostics;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Storage;

namespace Net48.Tests;

public class LoginTests
{
    [Fact]
    public async Task FlowClientLogsInAgainstTheFlowServerStandIn()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        var standIn = Path.Combine(root, "stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll");
        using var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{standIn}\" --urls http://127.0.0.1:0 --Users:0:Login=anna --Users:0:Password=secret")
            { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            string line;
            while (!(line = await server.StandardOutput.ReadLineAsync()).Contains("Now listening on: "))
            {
            }
            var address = line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim();
            var context = new FlowClientContext(new WebChannelProvider(), new InMemoryStorage(), new InMemoryStorage(), new NullIconStorage(),
                null, null, null, "en", "device-1", "tests", SharedClientType.Web, SharedClientSize.Large, false, null, EncryptExternalCredential.NotEnforced);

            var session = await (await new FlowClient(address, context).MakeContact(true)).Result.StartSession("anna", "secret", []);

            Assert.Equal("anna", session.Login);
            Assert.NotEqual(Guid.Empty, session.SittingKey);
        }
        finally
        {
            server.Kill();
        }
    }
}
