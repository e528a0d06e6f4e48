/*
 * Describes an operation method by reflection and then runs it. The metadata service lists the
 * operations on Greeter, and the test checks the caption of the only one. An Operation is then
 * built from that operation's name and from the method's input and output parameters. Its single
 * input gets a mapping expression, and MakeSureDotNetTypesLoaded is given the operation and the
 * test assembly before AssemblyCaller.Call invokes the method on a new Greeter with a JSON
 * payload.
 */
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Shared.DesignTime.Model;
using Newtonsoft.Json.Linq;

/// <summary>
/// Adds no members of its own; the test uses it only as the configuration type argument and as the
/// configuration passed to ListOperations.
/// </summary>
public class GreeterConfiguration : CoreConnectorConfigurationBase
{
}

public class Greeter
{
    /// <summary>
    /// The Caption given here is what the test later reads back as the DisplayName of the listed
    /// operation.
    /// </summary>
    [Operation("0c4bb3ff-0f53-4a8e-a1a8-7d1f6f3b9a55", Caption = "Greet")]
    public string Greet(string name) => "Hello " + name;
}

public class OperationTests
{
    [Fact]
    public void AnOperationMethodIsDescribedAndRunByReflection()
    {
        var metadata = new AssemblyOperationMetadataService<GreeterConfiguration, AssemblyContainer, AssemblyMethodMetadata>(new OperationAvailabilityService<GreeterConfiguration>());
        // Single() fails the test unless exactly one operation is listed for Greeter.
        var described = metadata.ListOperations(new GreeterConfiguration(), typeof(Greeter), false).Single();
        Assert.Equal("Greet", described.DisplayName);

        var method = typeof(Greeter).GetMethod(nameof(Greeter.Greet))!;
        var operation = new Operation
        {
            Name = described.Name,
            Inputs = metadata.ListInputParameters(method).Select(p => InputParameter.FromMetadata(p)).ToList(),
            Outputs = metadata.ListOutputParameters(method).Select(p => OutputParameter.FromShared(p)).ToList()
        };
        // The mapping expression names the payload's JSON property, so the assertion below expects
        // "Hello " followed by the name value taken from the payload.
        operation.Inputs.Single().RuntimeConfiguration = new RuntimeConfiguration { Mode = RuntimeMode.TriggerTrinket, MappingExpression = "{name}" };
        AssemblyCaller.MakeSureDotNetTypesLoaded(operation, typeof(Greeter).Assembly);

        Assert.Equal("Hello Anna", AssemblyCaller.Call(method, operation, JToken.Parse("{\"name\":\"Anna\"}"), new(), null, new Greeter(), null));
    }
}
