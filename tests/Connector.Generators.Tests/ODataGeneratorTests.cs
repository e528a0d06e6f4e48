/*
 * Runs the OData action and service source generators over small in-memory sources and inspects
 * the C# they emit. Generate compiles a source into a library named "Acme", runs both generators,
 * fails on any diagnostic and returns the generated sources by file name. The tests cover three
 * things: a container with one action, overloaded actions without operation ids, and container
 * names given through an alias, nameof or null.
 */
using Elberix.Connector.Generators.API.OData;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

public class ODataGeneratorTests
{
    static Dictionary<string, string> Generate(string source)
    {
        // References every trusted platform assembly plus the assembly that defines the OData
        // attributes. The assembly name "Acme" reappears in the generated namespaces.
        var compilation = CSharpCompilation.Create("Acme", [CSharpSyntaxTree.ParseText(source)],
            ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
                .Append(typeof(ODataContainerAttribute).Assembly.Location).Select(p => MetadataReference.CreateFromFile(p)),
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        var result = CSharpGeneratorDriver.Create(new ODataActionGenerator(), new ODataServiceGenerator())
            .RunGenerators(compilation).GetRunResult();
        Assert.Empty(result.Diagnostics);
        // Generated files are named after container and method, for example "Ops.Echo.g.cs", with
        // one hosting startup per container name.
        return result.GeneratedTrees.ToDictionary(t => Path.GetFileName(t.FilePath), t => t.ToString());
    }

    [Fact]
    public void Container_with_an_action_gets_a_controller_and_a_hosting_startup()
    {
        var files = Generate("""
            using System.Threading.Tasks;
            using Elberix.Connector.Generators.API.OData;
            public class OperationResult<T> { }
            public class OperationAttribute(string id) : System.Attribute { }
            public class Config { }
            public class ExecutionContext<T> { }
            [ODataContainer("Demo")]
            public class Ops
            {
                public Ops(ExecutionContext<Config> context) { }
                [Operation("op-1"), ODataAction]
                public Task<OperationResult<int[]>> Echo(string text, int times = 1) => null;
            }
            """);

        var controller = files["Ops.Echo.g.cs"];
        // The namespace joins the assembly name with the container name "Demo".
        Assert.Contains("namespace Acme.Areas.Execution.API.OData.Demo", controller);
        Assert.Contains("public partial class Echo(", controller);
        // The constructor's ExecutionContext<Config> becomes a configuration repository for
        // Config, and the operation id "op-1" feeds the availability check.
        Assert.Contains("IConfigurationRepository<Config> configurationRepository", controller);
        Assert.Contains("[HttpPost(template: ODataEndpointHostingStartupDemo.BaseApiUrl + nameof(Echo))]", controller);
        Assert.Contains("IsAvailable(\"op-1\", config)", controller);
        // The defaulted "times" parameter is read only when it is present and is declared optional
        // in the model.
        Assert.Contains("if (actionParameters.ContainsKey(\"times\"))", controller);
        Assert.Contains("action.Parameter<int>(\"times\").Optional();", controller);
        Assert.Contains("Deserialize<EchoOutput>()", controller);
        // OperationResult<int[]> becomes an EchoOutput type whose Results holds InnerValue items,
        // each with an int "value".
        Assert.Contains("action.Returns<EchoOutput>();", controller);
        Assert.Contains("public InnerValue[] Results", controller);
        Assert.Contains("public int value { get; set; }", controller);
        var startup = files["ODataEndpointHostingStartupDemo.g.cs"];
        // The base URL is "api/" + container + ".svc/". The model namespace joins the assembly
        // name with the container name.
        Assert.Contains("public const string BaseApiUrl = \"api/Demo.svc/\";", startup);
        Assert.Contains("Echo.AddToModelBuilder(builder);", startup);
        Assert.Contains("Namespace = \"Acme.Demo\"", startup);
    }

    [Fact]
    public void Overloaded_actions_with_array_parameters_and_no_operation_attribute_are_generated()
    {
        var files = Generate("""
            using System.Threading.Tasks;
            using Elberix.Connector.Generators.API.OData;
            public class OperationResult<T> { }
            [ODataContainer("Demo")]
            public class Ops
            {
                [ODataAction]
                public Task<OperationResult<int>> Sum(int[] values) => null;
                [ODataAction]
                public Task<OperationResult<int>> Sum(int[] values, int start) => null;
            }
            """);

        // Without an Operation attribute the availability id is "noIdentifier". The second
        // overload of Sum gets the ".1" suffix.
        Assert.Contains("IsAvailable(\"noIdentifier\", config)", files["Ops.Sum.g.cs"]);
        Assert.Contains("action.Parameter<int[]>(\"values\");", files["Ops.Sum.g.cs"]);
        Assert.Contains("action.Parameter<int>(\"start\");", files["Ops.Sum.1.g.cs"]);
    }

    [Fact]
    public void Container_name_is_resolved_through_an_alias_and_constant_arguments()
    {
        // nameof(Ops) resolves to "Ops" through the alias. A null name falls back to the class
        // name, so Other's files land in an "Other" namespace.
        var files = Generate("""
            using System.Threading.Tasks;
            using OData = Elberix.Connector.Generators.API.OData;
            [OData.ODataContainer(nameof(Ops))]
            public class Ops
            {
                [OData.ODataAction]
                public Task<int> Count() => null;
            }
            [OData.ODataContainer(null)]
            public class Other
            {
                [OData.ODataAction]
                public Task<int> Total() => null;
            }
            """);

        Assert.Contains("namespace Acme.Areas.Execution.API.OData.Ops", files["Ops.Count.g.cs"]);
        Assert.Contains("Count.AddToModelBuilder(builder);", files["ODataEndpointHostingStartupOps.g.cs"]);
        Assert.Contains("namespace Acme.Areas.Execution.API.OData.Other", files["Other.Total.g.cs"]);
        Assert.Contains("Total.AddToModelBuilder(builder);", files["ODataEndpointHostingStartupOther.g.cs"]);
    }
}
