// Example of the designer's part in a task editor's start (044's ConnectorServiceTaskEditor), done in
// this process: Mono has no named-pipe WCF client, so the calls the designer makes over the pipe are
// made on the host's service. The host (080's HostForm) gets its arguments as from the designer.
// Usage: TaskConfiguration.Designer.exe <editor assembly> <editor name> <editor version> [task configuration]
using System.IO.Pipes;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.UI.TaskConfiguration;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        // the service's address, the designer's handshake pipe and the host's own pipe
        var handshake = "p" + Guid.NewGuid().ToString("N");
        var server = new NamedPipeServerStream(handshake, PipeDirection.InOut);
        server.WaitForConnectionAsync().ContinueWith(t => server.Dispose());
        var host = new HostForm(new[] { "caasuiservice", handshake, "p" + Guid.NewGuid().ToString("N") });
        host.Show();

        var designer = new Form { Text = "Designer: " + args[1], Width = 800, Height = 600 };
        var panel = new Panel { Dock = DockStyle.Fill };
        designer.Controls.Add(panel);
        designer.Load += (s, e) =>
        {
            var response = host.Service.Initialize(new InitializeRequest
            {
                EditorAssemblyName = args[0],
                EditorName = args[1],
                EditorVersion = Version.Parse(args[2]),
                TaskConfig = args.Length > 3 ? args[3] : string.Empty,
                AvailableVariables = new WorkflowVariable[] { new SimpleWorkflowVariable { Name = "customerId" } },
                EditorSettings = new Dictionary<string, string>(),
                UIHostServiceAddress = "net.pipe://localhost/designer/caasuihostservice",
                HostUIHandle = panel.Handle.ToInt64(),
                HostFormHandle = designer.Handle.ToInt64()
            });
            Console.WriteLine(response.HasFailed ? response.ErrorMessage : "alive: " + host.Service.Ping(new PingRequest()).IsAlive);
            panel.SizeChanged += (o, a) => host.Service.HostingEnvironmentChange(new HostingEnvironmentChangeRequest { HostSizeChanged = true, HostWidth = panel.Width, HostHeight = panel.Height });
            host.Service.HostingEnvironmentChange(new HostingEnvironmentChangeRequest { HostSizeChanged = true, HostWidth = panel.Width, HostHeight = panel.Height });
        };
        designer.FormClosing += (s, e) => Console.WriteLine("exported: " + host.Service.Export(new ExportRequest()).TaskConfig);
        Application.Run(designer);
    }
}
