/*
 * Drives two connector task editors as real Windows Forms controls, with DesignerHost standing in
 * for the designer and answering relayed metadata requests directly. Tests find child controls by
 * type and name through PropertyGridTests.Descendants, act on them as a user would, then read back
 * what the editor exports: the chosen operation and parameter values, or the SQL and its variable
 * mappings. The last test goes through HostForm's service instead, initialising a database editor
 * by name into a panel's window handle and exporting it.
 */
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.ApiConnector;
using Elberix.Connector.UI.Interop.Services;
using Elberix.Connector.UI.TaskConfiguration;
using ElbeRix.Flow.Connector.UI;

namespace Net48.Tests;

/// <summary>The task editors 077 and 079 (Windows Forms, under Xvfb) with the designer's part done in-process.</summary>
public class TaskEditorTests
{
    /// <summary>
    /// The designer's host service as the pipe would reach it: a relayed metadata request is answered the way a
    /// connector service answers it, from one folder "Orders" holding the operation "GetOrder" (input Id), listed
    /// with its parameters or, with ParametersOnRequest, without them and answering a parameters request.
    /// </summary>
    private class DesignerHost : IUIHostService, IServiceClient<IUIHostService>
    {
        /// <summary>
        /// Records the type of every relayed request in arrival order, so tests can check which
        /// requests the editor sent.
        /// </summary>
        public readonly List<MetadataType> Relayed = new List<MetadataType>();
        /// <summary>
        /// When true, GetOrder is listed with null Inputs and Outputs, and its Id parameter only
        /// comes back in answer to a parameters request.
        /// </summary>
        public bool ParametersOnRequest;

        /// <summary>
        /// Compiling the expression and invoking it on this object turns the service call into a
        /// direct method call.
        /// </summary>
        public void Call(Expression<Action<IUIHostService>> codeBlock) => codeBlock.Compile()(this);
        public TResult Call<TResult>(Expression<Func<IUIHostService, TResult>> codeBlock) where TResult : class => codeBlock.Compile()(this);
        public void Dispose() { }
        public PingResponse Ping(PingRequest request) => new PingResponse();
        public StateChangeResponse StateChanged(StateChangeRequest request) => new StateChangeResponse();
        /// <summary>
        /// A name is valid when it starts with a letter or underscore followed only by letters,
        /// digits or underscores: customerId passes, 1st fails; null is checked as the empty
        /// string.
        /// </summary>
        public CheckStringResponse IsValidVariableName(CheckStringRequest request) => new CheckStringResponse { IsValid = System.Text.RegularExpressions.Regex.IsMatch(request.StringToCheck ?? "", "^[A-Za-z_][A-Za-z0-9_]*$") };
        public CheckStringResponse IsReservedKeyword(CheckStringRequest request) => new CheckStringResponse { IsValid = false };

        public GetOperationMetadataResponse GetOperationMetadata(GetOperationMetadataRequest request)
        {
            // The request arrives as a base64 relay message wrapping a MetadataRequestMessage; its
            // RequestType is logged before the reply is built.
            var message = RelayMessage.FromBase64String(request.Request).GetMessage<MetadataRequestMessage>();
            Relayed.Add(message.RequestType);
            var id = new InputParameterMetadata { Identifier = "id", Name = "Id", DisplayName = "Id", Type = VariableType.Scalar, DotNetTypeName = typeof(string).AssemblyQualifiedName };
            var getOrder = new OperationMetadata
            {
                Identifier = "orders.get", Name = "GetOrder", DisplayName = "GetOrder",
                Outputs = ParametersOnRequest ? null : new List<OutputParameterMetadata>(), Inputs = ParametersOnRequest ? null : new List<InputParameterMetadata> { id }
            };
            // Chosen by the request's runtime type: parameters, root nodes and operations get
            // fixed answers, and any other request, such as one for child containers, gets an
            // empty container list.
            MetadataResponse response = message.Request switch
            {
                GetParametersRequest => new GetParametersResponse { Parameters = new List<ParameterMetadata> { id } },
                GetRootNodesRequest => new GetRootNodesResponse { Containers = new List<OperationContainer> { new OperationContainer { Identifier = "orders", Name = "Orders", DisplayName = "Orders" } } },
                GetOperationsRequest => new GetOperationsResponse { Operations = new List<OperationMetadata> { getOrder } },
                _ => new GetChildContainersResponse { Containers = new List<OperationContainer>() }
            };
            // The reply reuses the request's correlation id and request type, so the editor can
            // match it to the request it sent.
            var answer = new RelayMessage { CorrelationId = message.CorrelationId, CreationTime = DateTime.UtcNow };
            answer.AddMessage(new MetadataResponseMessage { CorrelationId = message.CorrelationId, Response = response, ResponseType = message.RequestType });
            return new GetOperationMetadataResponse { Response = answer.ToBase64String() };
        }
    }

    /// <summary>
    /// Every editor starts with one workflow variable, customerId, and a new connector id and event
    /// aggregator; a repeated key among editorSettings makes ToDictionary throw.
    /// </summary>
    private static InitializeSettings Settings(DesignerHost host, string task, params (string, string)[] editorSettings) => new InitializeSettings
    {
        ConnectorId = Guid.NewGuid(),
        OperationInformation = task,
        AvailableVariables = new List<WorkflowVariable> { new SimpleWorkflowVariable { Name = "customerId" } },
        ServiceClient = host,
        EditorSettings = editorSettings.ToDictionary(s => s.Item1, s => s.Item2),
        EventAggregator = new Elberix.EventAggregator.EventAggregator()
    };

    /// <summary>Shows the API connector editor in <paramref name="form"/>, picks GetOrder in its tree and opens its parameters.</summary>
    private static (ApiConnectorUITaskEditor, TreeView) OpenGetOrder(DesignerHost host, Form form)
    {
        var editor = new ApiConnectorUITaskEditor { Dock = DockStyle.Fill };
        editor.Initialize(Settings(host, null, ("CacheMetadata", "false")));
        form.Controls.Add(editor);
        form.Show();

        var tree = PropertyGridTests.Descendants(editor).OfType<TreeView>().First(t => t.Name == "treeViewOperations");
        // Single fails unless exactly one child of the first root node is titled GetOrder; the
        // second tab holds the parameters.
        tree.Nodes[0].Expand();
        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "GetOrder");
        PropertyGridTests.Descendants(editor).OfType<TabControl>().First().SelectedIndex = 1;
        return (editor, tree);
    }

    [Fact]
    public void ApiConnectorEditorShowsTheOperationTreeAndEditsAParameter()
    {
        var host = new DesignerHost();
        using var form = new Form { Width = 820, Height = 600 };
        var (editor, tree) = OpenGetOrder(host, form);

        var parameter = PropertyGridTests.Descendants(editor).OfType<Elberix.Connector.UI.ApiConnector.Controls.ApiConnectorTypeOrScriptControl>().Single();
        // Switches the parameter to a constant through the split button's menu, then clicks the
        // current-value label and types 4711 into the first visible text box.
        PropertyGridTests.Descendants(parameter).OfType<wyDay.Controls.SplitButton>().Single().SplitMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Constant").PerformClick();
        Click(PropertyGridTests.Descendants(parameter).OfType<Label>().Single(l => l.Name == "labelCurrentValue"));
        PropertyGridTests.Descendants(parameter).OfType<TextBox>().First(t => t.Visible).Text = "4711";

        Assert.Equal(new[] { "Orders" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        // Exactly these three requests in this order; no parameters request is made because the
        // listing already includes the inputs.
        Assert.Equal(new[] { MetadataType.RootNodes, MetadataType.Operations, MetadataType.ChildNodes }, host.Relayed.ToArray());
        // Export returns base64 text, decoded here to check the operation and the id input's mode
        // and value.
        var exported = OperationRuntimeConfigurationUtils.FromBase64(editor.Export(), null);
        Assert.Equal("GetOrder", exported.Operation.Name);
        var id = exported.InputRuntimeValues.Single(v => v.Identifier == "id");
        Assert.Equal((RuntimeMode.Constant, "4711"), (id.Mode, id.Value?.ToString()));
    }

    [Fact]
    public void AnOperationListedWithoutParametersGetsThemFromTheConnector()
    {
        // The listing carries no inputs, so the single parameter control and the exported Inputs
        // can only come from the parameters answer.
        var host = new DesignerHost { ParametersOnRequest = true };
        using var form = new Form { Width = 820, Height = 600 };
        var (editor, _) = OpenGetOrder(host, form);

        Assert.Contains(MetadataType.Parameters, host.Relayed);
        Assert.Single(PropertyGridTests.Descendants(editor).OfType<Elberix.Connector.UI.ApiConnector.Controls.ApiConnectorTypeOrScriptControl>());
        Assert.Equal("id", OperationRuntimeConfigurationUtils.FromBase64(editor.Export(), null).Operation.Inputs.Single().Identifier);
    }

    [Fact]
    public void DatabaseCommandEditorValidatesSqlAndListsItsParameters()
    {
        using var form = new Form { Width = 880, Height = 560 };
        var editor = new DatabaseCommandEditor { Dock = DockStyle.Fill };
        var command = new XElement(XName.Get("query", "http://elberix.se/connector/database/1.0"), new XElement(XName.Get("code", "http://elberix.se/connector/database/1.0"),
            "SELECT id AS OrderId, total AS Total FROM Orders WHERE customer = @customerId AND status = @status"));
        editor.Initialize(Settings(new DesignerHost(), command.ToString(), ("DatabaseType", "MSSQLServer"), ("ParameterPrefix", "@")));
        form.Controls.Add(editor);
        form.Show();
        // userId comes first, then the SQL parameters in the order they appear in the query.
        Assert.Equal(new[] { "userId", "customerId", "status" }, editor.GetVariableMappings());

        var code = PropertyGridTests.Descendants(editor).OfType<ScintillaNET.Scintilla>().Single();
        // Dropping total AS Total leaves a comma before FROM, so validating reports a syntax error
        // there, and status leaves the mappings because its placeholder is gone.
        code.Text = "SELECT id AS OrderId, FROM Orders WHERE customer = @customerId";
        PropertyGridTests.Descendants(editor).OfType<Button>().Single(b => b.Name == "validateSqlButton").PerformClick();
        code.GoTo.Position(code.Text.IndexOf("FROM"));

        var warning = PropertyGridTests.Descendants(editor).OfType<Label>().Single(l => l.Name == "sqlWarningLabel");
        Assert.True(warning.Parent.Visible);
        Assert.Contains("Incorrect syntax near 'FROM'", warning.Text);
        Assert.Equal(new[] { "userId", "customerId" }, editor.GetVariableMappings());
    }

    [Fact]
    public void ExportReturnsTheTaskConfigurationTheEditorHolds()
    {
        var task = new XElement(XName.Get("script", "http://elberix.se/connector/database/1.0"), new XElement(XName.Get("code", "http://elberix.se/connector/database/1.0"), "UPDATE Orders SET status = @status"));
        using var designer = new Form();
        var editorPlace = new Panel();
        designer.Controls.Add(editorPlace);
        designer.Show();
        // HostForm's service is called directly; the named editor is loaded into editorPlace
        // through the panel's window handle.
        var service = new HostForm(new string[0]).Service;
        var init = service.Initialize(new InitializeRequest
        {
            EditorAssemblyName = "Elberix.Connector.UI.Database", EditorName = "DatabaseConnectorUI", EditorVersion = new Version(1, 0, 0, 0),
            TaskConfig = task.ToString(), AvailableVariables = new WorkflowVariable[] { new SimpleWorkflowVariable { Name = "status" } },
            EditorSettings = new Dictionary<string, string> { ["DatabaseType"] = "MSSQLServer", ["ParameterPrefix"] = "@" },
            UIHostServiceAddress = "net.pipe://localhost/designer/caasuihostservice", HostUIHandle = editorPlace.Handle.ToInt64()
        });
        var code = PropertyGridTests.Descendants(editorPlace).OfType<ScintillaNET.Scintilla>().Single();
        // Changing the text after initialising checks that Export reads the editor's current SQL,
        // not the configuration it was given.
        code.Text = "UPDATE Orders SET status = @status WHERE id = @id";

        var export = service.Export(new ExportRequest());

        Assert.True(init.IsAcceptable);
        Assert.Equal("UPDATE Orders SET status = @status WHERE id = @id", XElement.Parse(export.TaskConfig).Value);
        // id appears in the SQL but not among the available variables, so it is still mapped yet
        // reported as unresolved, while status resolves.
        Assert.Equal(new[] { "userId", "status", "id" }, export.VariableMappings);
        Assert.Contains(export.Issues, i => i.Message == "Cannot resolve variable id");
    }

    /// <summary>
    /// OnClick is protected and Label has no PerformClick, so reflection raises the Click event.
    /// </summary>
    private static void Click(Control control) => typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
}
