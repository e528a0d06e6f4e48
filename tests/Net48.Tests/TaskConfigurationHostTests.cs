/*
 * Starts the task configuration host form the way the designer would, with a handshake pipe the
 * host connects back to, then calls its service object directly in the same process. Initialize
 * loads an editor by name and version into a designer panel, reached through the panel's handle.
 * Later calls resize, ping and export the editor. A version that matches no editor comes back as a
 * failed response carrying its message.
 */
using System.IO.Pipes;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.UI.TaskConfiguration;

namespace Net48.Tests;

/// <summary>
/// The task configuration host (080) under Xvfb, the designer's calls made in-process on its service
/// (Mono has no named-pipe WCF client).
/// </summary>
public class TaskConfigurationHostTests
{
    // started as the designer starts it: the service's address, the designer's handshake pipe and its own pipe
    private static HostForm StartHost()
    {
        // A fresh GUID per call keeps pipe names from colliding between tests.
        var handshake = "p" + Guid.NewGuid().ToString("N");
        using var designerEnd = new NamedPipeServerStream(handshake, PipeDirection.InOut);
        // The wait starts before the host is created, so the host's connection to this pipe is
        // caught; the Wait below allows it ten seconds.
        var connected = designerEnd.WaitForConnectionAsync();
        var host = new HostForm(new[] { "caasuiservice", handshake, "p" + Guid.NewGuid().ToString("N") });
        host.Show();
        Assert.True(connected.Wait(10000));
        return host;
    }

    /// <summary>
    /// Names an editor in the database connector assembly, with no task configuration, no variables
    /// and no settings. The panel's window handle is passed as a 64-bit value, and the test later
    /// expects the editor among that panel's controls.
    /// </summary>
    private static InitializeRequest Request(string editorName, string version, Panel panel) => new InitializeRequest
    {
        EditorAssemblyName = "Elberix.Connector.UI.Database",
        EditorName = editorName,
        EditorVersion = Version.Parse(version),
        TaskConfig = string.Empty,
        AvailableVariables = new Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable[0],
        EditorSettings = new Dictionary<string, string>(),
        UIHostServiceAddress = "net.pipe://localhost/designer/caasuihostservice",
        HostUIHandle = panel.Handle.ToInt64()
    };

    [Fact]
    public void HostShowsTheEditorNamedByTheDesigner()
    {
        using var host = StartHost();
        using var designer = new Form();
        var panel = new Panel { Dock = DockStyle.Fill };
        designer.Controls.Add(panel);
        designer.Show();

        var response = host.Service.Initialize(Request("DatabaseConnectorUI", "1.0.0.0", panel));
        // After this resize, the editor's width is expected to be 640.
        host.Service.HostingEnvironmentChange(new HostingEnvironmentChangeRequest { HostSizeChanged = true, HostWidth = 640, HostHeight = 480 });

        Assert.False(response.HasFailed, response.ErrorMessage);
        var editor = Assert.IsType<ElbeRix.Flow.Connector.UI.DatabaseCommandEditor>(Assert.Single(panel.Controls.Cast<Control>()));
        Assert.True(editor.Visible);
        Assert.Equal(640, editor.Width);
        Assert.True(host.Service.Ping(new PingRequest()).IsAlive);
        // Export is expected to take the editor out of the panel, as the next assertion checks.
        host.Service.Export(new ExportRequest());
        Assert.Empty(panel.Controls);
    }

    [Fact]
    public void EditorNoClassNamesIsReported()
    {
        using var host = StartHost();
        using var panel = new Panel();

        var response = host.Service.Initialize(Request("DatabaseConnectorUI", "2.0.0.0", panel));

        Assert.True(response.HasFailed);
        Assert.Contains("Could not find editor 'DatabaseConnectorUI' with version '2.0.0.0'", response.ErrorMessage);
    }
}
