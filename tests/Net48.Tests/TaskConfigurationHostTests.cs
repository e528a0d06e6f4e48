using System.IO.Pipes;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.Misc.Model;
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
        var handshake = "p" + Guid.NewGuid().ToString("N");
        using var designerEnd = new NamedPipeServerStream(handshake, PipeDirection.InOut);
        var connected = designerEnd.WaitForConnectionAsync();
        var host = new HostForm(new[] { "caasuiservice", handshake, "p" + Guid.NewGuid().ToString("N") });
        host.Show();
        Assert.True(connected.Wait(10000));
        return host;
    }

    private static InitializeRequest Request(string assembly, string editorName, string version, Panel panel) => new InitializeRequest
    {
        EditorAssemblyName = assembly,
        EditorName = editorName,
        EditorVersion = Version.Parse(version),
        TaskConfig = string.Empty,
        AvailableVariables = new WorkflowVariable[0],
        EditorSettings = new Dictionary<string, string>(),
        UIHostServiceAddress = "net.pipe://localhost/designer/caasuihostservice",
        HostUIHandle = panel.Handle.ToInt64()
    };

    // an editor as the host loads one (the editors 077 and 079 are built apart)
    [TaskEditor("TestEditor", "1.0.0.0")]
    public class TestEditor : UserControl, ITaskEditor<Control>
    {
        public Control GetUIImplementation() => this;
        public void Initialize(InitializeSettings settings) { }
        public string Export() => string.Empty;
        public UIKind UIKind => UIKind.WinForms;
        public bool IsReversible => false;
        public bool IsTrigger => false;
        public bool IsAcceptable => true;
        public VariableType OutputType => VariableType.None;
        public WorkflowVariable GetOutputVariable() => null;
        public string[] GetVariableMappings() => new string[0];
        public string[] GetSearchBasis() => new string[0];
        public ValidationIssue[] GetValidationIssues() => new ValidationIssue[0];
    }

    [Fact]
    public void HostShowsTheEditorNamedByTheDesigner()
    {
        using var host = StartHost();
        using var designer = new Form();
        var panel = new Panel { Dock = DockStyle.Fill };
        designer.Controls.Add(panel);
        designer.Show();

        var response = host.Service.Initialize(Request("Net48.Tests", "TestEditor", "1.0.0.0", panel));
        host.Service.HostingEnvironmentChange(new HostingEnvironmentChangeRequest { HostSizeChanged = true, HostWidth = 640, HostHeight = 480 });

        Assert.False(response.HasFailed, response.ErrorMessage);
        var editor = Assert.IsType<TestEditor>(Assert.Single(panel.Controls.Cast<Control>()));
        Assert.True(editor.Visible);
        Assert.Equal(640, editor.Width);
        Assert.True(host.Service.Ping(new PingRequest()).IsAlive);
        host.Service.Export(new ExportRequest());
        Assert.Empty(panel.Controls);
    }

    [Fact]
    public void EditorNoClassNamesIsReported()
    {
        using var host = StartHost();
        using var panel = new Panel();

        var response = host.Service.Initialize(Request("Elberix.Connector.UI.TaskConfiguration", "DatabaseConnectorUI", "2.0.0.0", panel));

        Assert.True(response.HasFailed);
        Assert.Contains("Could not find editor 'DatabaseConnectorUI' with version '2.0.0.0'", response.ErrorMessage);
    }
}
