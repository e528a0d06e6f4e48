/*
 * Checks the connector's value conversion in both directions: into an operation method through
 * AssemblyCaller, and from a method result into flow JSON through ConvertToFlow. The first test
 * builds its Operation from the metadata service's own listing of OrderLookup, so the names and
 * parameters match what the service would expose, and then calls Find with a manual Guid string.
 * The other tests check the error for a configuration path that names no property, and the table
 * rows made from lists that hold null items.
 */
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Shared.DesignTime.Model;
using Newtonsoft.Json.Linq;
using VariableType = Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model.VariableType;

public class OrderLookup
{
    /// <summary>
    /// Find is the one operation that the metadata service lists for this class, and the Single
    /// call below depends on that.
    /// </summary>
    [Operation("5b7f2f61-3c1e-4a7e-9d55-0e9f4f6a2c10", Caption = "Find")]
    public string Find(Guid orderId) => "order " + orderId;
}

/// <summary>
/// Values going into an operation method and its result coming back to the flow.
/// </summary>
public class ConversionTests
{
    [Fact]
    public void AManualGuidInputReachesTheMethod()
    {
        var metadata = new AssemblyOperationMetadataService<GreeterConfiguration, AssemblyContainer, AssemblyMethodMetadata>(new OperationAvailabilityService<GreeterConfiguration>());
        var method = typeof(OrderLookup).GetMethod(nameof(OrderLookup.Find))!;
        var operation = new Operation
        {
            Name = metadata.ListOperations(new GreeterConfiguration(), typeof(OrderLookup), false).Single().Name,
            Inputs = metadata.ListInputParameters(method).Select(p => InputParameter.FromMetadata(p)).ToList(),
            Outputs = metadata.ListOutputParameters(method).Select(p => OutputParameter.FromShared(p)).ToList()
        };
        // Manual mode supplies the value as text, which must be turned into a Guid before Find
        // receives it; the expected result repeats the same Guid after "order ".
        operation.Inputs.Single().RuntimeConfiguration = new RuntimeConfiguration { Mode = RuntimeMode.Manual, Value = "9d2c6f0e-1b8a-4c3e-8f2d-5a7b9c1d3e4f" };
        AssemblyCaller.MakeSureDotNetTypesLoaded(operation, typeof(OrderLookup).Assembly);

        Assert.Equal("order 9d2c6f0e-1b8a-4c3e-8f2d-5a7b9c1d3e4f", AssemblyCaller.Call(method, operation, new JObject(), new(), null, new OrderLookup(), null));
    }

    [Fact]
    public void AConfigurationPathNamingNoPropertyIsReported()
    {
        var input = new InputParameter { Name = "orderId", RuntimeConfiguration = new RuntimeConfiguration { Mode = RuntimeMode.ConfigurationMapping }, ConfigurationMapping = "Ordr" };

        // The mapping names Ordr, which GreeterConfiguration has no property for. Only the
        // exception's message is checked, and it must contain that name.
        Assert.Contains("Ordr", Assert.ThrowsAny<Exception>(() => AssemblyCaller.GetRuntimeObject(input, typeof(Guid), new JObject(), new(), null, new GreeterConfiguration(), null)).Message);
    }

    [Fact]
    public void ATableResultKeepsItsEmptyRows()
    {
        var table = new OutputParameter { Name = "result", VariableType = VariableType.Table, ComplexContents = new List<Parameter> { new OutputParameter { Name = "value", VariableType = VariableType.Simple, ComplexContents = new() } } };

        // The null item still becomes a row, with value null, and is not dropped; the list of two
        // items gives two rows.
        var rows = ConvertToFlow.ConvertToTrinket(typeof(List<object>), new List<object> { "a", null! }, table, new());

        Assert.Equal("[{\"value\":\"a\"},{\"value\":null}]", rows.ToString(Newtonsoft.Json.Formatting.None));

        // A member declared as IEnumerable<int?> gives the same rows as a List<int?> would.
        rows = ConvertToFlow.ConvertToTrinket(typeof(IEnumerable<int?>), new List<int?> { 1, null }, table, new());

        Assert.Equal("[{\"value\":1},{\"value\":null}]", rows.ToString(Newtonsoft.Json.Formatting.None));
    }
}
