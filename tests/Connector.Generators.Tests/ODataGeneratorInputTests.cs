using Elberix.Connector.Generators.API.OData;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

public class ODataGeneratorInputTests
{
    static Dictionary<string, string> Generate(string source)
    {
        var compilation = CSharpCompilation.Create("Acme", [CSharpSyntaxTree.ParseText(source)],
            ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
                .Append(typeof(ODataContainerAttribute).Assembly.Location).Select(p => MetadataReference.CreateFromFile(p)),
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        var result = CSharpGeneratorDriver.Create(new ODataActionGenerator(), new ODataServiceGenerator())
            .RunGenerators(compilation).GetRunResult();
        Assert.Empty(result.Diagnostics);
        return result.GeneratedTrees.ToDictionary(t => Path.GetFileName(t.FilePath), t => t.ToString());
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

        Assert.Contains("IsAvailable(\"noIdentifier\", config)", files["Ops.Sum.g.cs"]);
        Assert.Contains("action.Parameter<int[]>(\"values\");", files["Ops.Sum.g.cs"]);
        Assert.Contains("action.Parameter<int>(\"start\");", files["Ops.Sum.1.g.cs"]);
    }

    [Fact]
    public void Container_name_is_resolved_through_an_alias_and_constant_arguments()
    {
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
