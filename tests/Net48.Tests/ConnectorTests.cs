/*
 * Builds an assembly API connector over this test assembly, writes its configuration into a
 * connector package file, reads it back, and runs method-call tasks through a ConnectorHost loaded
 * from that package. RoundTrip, HostOf and TaskFor form the pipeline that other test classes
 * reuse. The package always passes through a temp file, the host hands out connectors by instance
 * name, and TaskFor finds an operation in the connector's metadata, maps its inputs to variable
 * expressions and serializes it as task XML. The tests cover the round trip, the configured
 * Offset, an exception from the called method, a user not carried over between calls, a task with
 * a constant of an unexpected type, and the designer's lookup of a setup screen.
 */
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime.Data;
using FlowConnectorHost;

namespace Net48.Tests;

public class CalculatorConfiguration : ConnectorConfiguration
{
    /// <summary>
    /// The package's Settings["Offset"] = "100" gives this property its value in these tests.
    /// </summary>
    [UserConfigurable("Offset", 1)]
    public int Offset { get; set; }

    /// <summary>
    /// WhoCalls returns this property, so a test can see whether a user given to an earlier call is
    /// still set.
    /// </summary>
    [ApiUsername]
    public string User { get; set; }
}

/// <summary>An assembly API connector over the public [ApiMethod] methods of this test assembly.</summary>
public class CalculatorConnector : AssemblyApiConnector<CalculatorConfiguration>
{
    /// <summary>
    /// Objects of the API source are built with the connector's configuration as their only
    /// constructor argument, which matches the primary constructors of Calculator and ResultShapes.
    /// </summary>
    public override void ConfigureApiSource() => ApiSource.CtorArguments = new object[] { ConnectorConfiguration };
    /// <summary>
    /// Hands the settings back unchanged.
    /// </summary>
    public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration) => configuration;
}

/// <summary>The calculator's setup screen, which the designer looks for in "Net48.Tests.UI".</summary>
public class CalculatorConnectorUI : IFlowConnectorUI
{
    /// <summary>
    /// No task editor is made; the designer test only checks which type is found.
    /// </summary>
    public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage) => null;
}

public class Calculator(CalculatorConfiguration configuration)
{
    [ApiMethod]
    public int Add(int a, int b) => a + b + configuration.Offset;

    [ApiMethod]
    public int Divide(int a, int b) => a / b;

    [ApiMethod]
    public string WhoCalls() => configuration.User ?? "nobody";
}

public class ConnectorTests
{
    /// <summary>
    /// A static constructor runs before any static member is used, HostOf from other classes
    /// included, so these settings are in place before the first connector is built.
    /// </summary>
    static ConnectorTests()
    {
        // The connectors' private storage (010) takes its root from these settings, as on Azure; here a temp folder
        Environment.SetEnvironmentVariable("WEBSITE_SITE_NAME", "tests");
        Environment.SetEnvironmentVariable("APPSETTING_storagePath", Path.Combine(Path.GetTempPath(), "connector-tests"));
    }

    /// <summary>
    /// Writes a package with the configurations and no custom properties to a temp file, then opens
    /// a new package from that file, so each host sees only what was serialized.
    /// </summary>
    static FlowConnectorPackage RoundTrip(params FlowConnectorConfiguration[] configurations)
    {
        var file = Path.GetTempFileName();
        using (var stream = new FlowConnectorPackage(configurations, new CustomProperty[0], new CustomProperty[0]).GetStream())
        using (var output = File.Create(file))
            stream.CopyTo(output);
        return new FlowConnectorPackage(new FileInfo(file));
    }

    /// <summary>
    /// The host indexes its connectors by instance name, as in host["calc"].
    /// </summary>
    internal static ConnectorHost HostOf(params FlowConnectorConfiguration[] configurations) => new(RoundTrip(configurations));

    /// <summary>
    /// Finds the operation by identifier across all root nodes, where Single throws on none or
    /// several. It sets input i to variable-mapping expression i, leaves any later inputs as they
    /// come, and wraps the serialized call as a task for the named instance that writes its result
    /// to "result".
    /// </summary>
    internal static ConnectorTask TaskFor(IFlowConnector connector, string instance, string operation, params string[] inputExpressions)
    {
        var api = (IApiSourceExtended)((ApiConnectorBase)connector).ApiSource;
        var op = api.MetadataService.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.SelectMany(n => n.Operations).Single(o => o.Identifier == operation);
        for (var i = 0; i < inputExpressions.Length; i++)
            op.Inputs[i].RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.VariableMapping, MappingExpression = inputExpressions[i] };
        return new ConnectorTask("task", new MethodCallTask(op, api).ToXml(), instance, "result");
    }

    /// <summary>
    /// Instance "calc", version 1.2 and Offset 100, with the assembly and type names pointing back
    /// at this test assembly.
    /// </summary>
    internal static readonly FlowConnectorConfiguration CalculatorConfiguration = new("Calculator", "calc", typeof(CalculatorConnector).Assembly.FullName,
        typeof(CalculatorConnector).FullName, new Version(1, 2), new Dictionary<string, string> { ["Offset"] = "100" });

    [Fact]
    public void PackageIsWrittenAndReadBack()
    {
        var read = RoundTrip(CalculatorConfiguration).ConnectorConfigurations.Single();
        // The instance name, the version string 1.2 and the Offset setting must all survive the
        // file.
        Assert.Equal(("calc", "1.2", "100"), (read.ConnectorInstanceName, read.ConnectorVersion.ToString(), read.Settings["Offset"]));
    }

    [Fact]
    public async Task AssemblyApiCallsAMethodOfItsAssembly()
    {
        var host = HostOf(CalculatorConfiguration);
        var sum = await host.Execute(TaskFor(host["calc"], "calc", "Add", "{a}", "{b}"), new Dictionary<string, Trinket> { ["a"] = NumericTrinket.Create(2), ["b"] = NumericTrinket.Create(3) });
        Assert.Equal(105m, ((NumericTrinket)sum).DecimalValue);
    }

    [Fact]
    public async Task TaskWithABadParameterReportsItsError()
    {
        var host = HostOf(CalculatorConfiguration);
        await Assert.ThrowsAsync<DivideByZeroException>(() => host.Execute(TaskFor(host["calc"], "calc", "Divide", "{a}", "{b}"),
            new Dictionary<string, Trinket> { ["a"] = NumericTrinket.Create(2), ["b"] = NumericTrinket.Create(0) }));
    }

    [Fact]
    public async Task ACallWithoutAUserDoesNotRunAsTheUserBeforeIt()
    {
        var host = HostOf(CalculatorConfiguration);
        // The first call passes a user and a password; the second passes none and must still find
        // User unset.
        await host.Execute(TaskFor(host["calc"], "calc", "WhoCalls"), new Dictionary<string, Trinket>(), "anna", "secret");
        Assert.Equal("nobody", (await host.Execute(TaskFor(host["calc"], "calc", "WhoCalls"), new Dictionary<string, Trinket>())).ToNativeType());
    }

    [Fact]
    public void ATaskConfigurationNamingATypeNoOperationHoldsIsNotRead()
    {
        var host = HostOf(CalculatorConfiguration);
        var api = (IApiSourceExtended)((ApiConnectorBase)host["calc"]).ApiSource;
        var op = api.MetadataService.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.SelectMany(n => n.Operations).Single(o => o.Identifier == "Add");
        // A StringBuilder constant is not a value the operation's input holds, so parsing the
        // serialized task must fail.
        op.Inputs[0].RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Constant, Value = new System.Text.StringBuilder("2") };
        Assert.ThrowsAny<Exception>(() => host["calc"].ParseTask(new MethodCallTask(op, api).ToXml()));
    }

    [Fact]
    public void DesignerGivesTheSetupScreenOfAConnector()
    {
        // The designer asks for an assembly whose name starts with Net48.Tests.UI; this handler
        // answers with the test assembly, which holds CalculatorConnectorUI, and finally removes
        // it so later loads resolve as usual.
        ResolveEventHandler ui = (_, e) => e.Name.StartsWith("Net48.Tests.UI") ? typeof(CalculatorConnectorUI).Assembly : null;
        AppDomain.CurrentDomain.AssemblyResolve += ui;
        try
        {
            // The connector configuration gives Net48.Tests as its assembly name, from which the
            // designer derives the UI assembly name.
            var server = new FlowServerDefinition("id", "http://server", "Test", "package.zip", DateTime.Now, [new("Calculator", "calc", "Net48.Tests",
                typeof(CalculatorConnector).FullName, new Version(1, 2), new Dictionary<string, string>())], null, null);
            Assert.IsType<CalculatorConnectorUI>(server.GetConnectorUIByInstanceName("calc"));
        }
        finally
        {
            AppDomain.CurrentDomain.AssemblyResolve -= ui;
        }
    }
}
