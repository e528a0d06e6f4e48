/*
 * Starts the FlowServer assembly as a dotnet child process configured with one designer connector
 * and a Test environment, waits for its listening address on standard output, and imports that
 * server's only environment into a definition collection rooted in a fresh temporary folder. The
 * imported connector's instance name, class and Offset setting must match what the command line
 * configured.
 */
using System.Diagnostics;
using ElbeRix.Flow.Connector.Designer;

namespace Net48.Tests;

public class ConnectorImportTests
{
    [Fact]
    public async Task DesignerImportsTheConnectorsOfAFlowServer()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test output folder to the one holding Elberix.slnx, so the server's
        // build output resolves from the repository root.
        while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        var standIn = Path.Combine(root, "stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll");
        // Port 0 lets the server choose a free port; the real address is taken from its output
        // below.
        using var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{standIn}\" --urls http://127.0.0.1:0 --Environments Test " +
            "--DesignerConnectors:0:ConnectorName=Calculator --DesignerConnectors:0:InstanceName=calc --DesignerConnectors:0:AssemblyName=Net48.Tests " +
            "--DesignerConnectors:0:ClassName=Net48.Tests.CalculatorConnector --DesignerConnectors:0:Settings:Offset=100") { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            string line;
            // Skips output lines until the one that announces the address.
            while (!(line = await server.StandardOutput.ReadLineAsync()).Contains("Now listening on: "))
            {
            }
            var address = line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim();
            var servers = new FlowServerDefinitionCollection(new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));

            await servers.ImportAsync(address, (await FlowServerUtil.GetEnvironments(address)).Single());

            var connector = servers.Get(address, "Test").ConnectorConfigurations.Single();
            Assert.Equal(("calc", "Net48.Tests.CalculatorConnector", "100"), (connector.ConnectorInstanceName, connector.ClassName, connector.Settings["Offset"]));
        }
        finally
        {
            // In finally so that a failed assertion still stops the child process.
            server.Kill();
        }
    }
}
