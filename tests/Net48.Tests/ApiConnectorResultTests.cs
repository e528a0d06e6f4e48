/*
 * Runs assembly API connector tasks, through the host that ConnectorTests builds, against result
 * types that refer to themselves or hold a sequence of nullable numbers. It also checks that a bad
 * input raises an error naming the bad value: an input mapped to a variable that is not passed, an
 * enum constant that names no member, or a configuration property the configuration type lacks.
 * The ApiMethod members of ResultShapes are reached through the same "calc" connector as
 * Calculator's. Its constructor takes the same configuration, so GrowNode adds the configured
 * Offset.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace Net48.Tests;

public class ResultShapes(CalculatorConfiguration configuration)
{
    public class Node
    {
        public Node Child { get; set; }
        public int Value { get; set; }
    }

    [ApiMethod]
    public Node GrowNode(int value) => new Node { Value = value + configuration.Offset, Child = new Node { Value = value } };

    public class Numbers
    {
        public IEnumerable<int?> Values { get; set; }
    }

    [ApiMethod]
    public Numbers NullableNumbers(int value) => new Numbers { Values = new int?[] { value, null } };

    public class Shift
    {
        public DayOfWeek Day { get; set; }
    }
}

/// <summary>Assembly API connector tasks whose result type refers to itself or is a sequence of nullable numbers, and inputs that cannot be read.</summary>
public class ApiConnectorResultTests
{
    /// <summary>
    /// Builds a host from the calculator package, maps the operation's first input to the given
    /// expression (the variable a by default) and runs the task with a bound to 2.
    /// </summary>
    static async Task<Trinket> Run(string operation, string input = "{a}")
    {
        var host = ConnectorTests.HostOf(ConnectorTests.CalculatorConfiguration);
        return await host.Execute(ConnectorTests.TaskFor(host["calc"], "calc", operation, input), new Dictionary<string, Trinket> { ["a"] = NumericTrinket.Create(2) });
    }

    [Fact]
    public async Task ASelfReferencingResultTypeIsParsedAndReturned()
    {
        // GrowNode(2) gives Value 2 + Offset, and the package sets Offset to 100, so 102; the
        // nested Child of the same Node type must not stop the result from being parsed.
        var node = (RecordTrinket)await Run("GrowNode");
        Assert.Equal(102m, ((NumericTrinket)node["Value"]).DecimalValue);
    }

    [Fact]
    public async Task ASequenceOfNullableNumbersBecomesAValueTable()
    {
        // The int?[] { 2, null } comes back as a table with a single column named value, and row 0
        // holds the 2.
        var table = (TableTrinket)((RecordTrinket)await Run("NullableNumbers"))["Values"];
        Assert.Equal(new[] { "value" }, table.FieldNames);
        Assert.Equal(2m, ((NumericTrinket)(await table.GetRecord(0))["value"]).DecimalValue);
    }

    [Fact]
    public async Task AnInputMappedToAMissingVariableFailsTheTask()
    {
        // Run passes only the variable a, so {b} cannot be resolved.
        var error = await Assert.ThrowsAnyAsync<Exception>(() => Run("GrowNode", "{b}"));
        Assert.Contains("Could not find variable b", error.Message);
    }

    [Fact]
    public void AnUnknownEnumConstantOrConfigurationPropertyIsReported()
    {
        // Day holds a constant that names no DayOfWeek member; shift builds a Shift record from
        // its contents.
        var day = new InputParameterDescription("Day", "Day") { RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Constant, Value = "Someday" } };
        var shift = new InputParameterDescription("shift", "shift", complexContents: new List<MethodParameterDescription> { day }) { RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.CustomRecordMapping } };
        // The configuration property Ofset is not declared on CalculatorConfiguration, which has
        // Offset.
        var offset = new InputParameterDescription("offset", "offset") { RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.ConfigurationMapping }, ConfigurationMapping = "Ofset" };
        Assert.Contains("Someday", Assert.ThrowsAny<Exception>(() => shift.GetRuntimeObject(typeof(ResultShapes.Shift), new TrinketDictionary())).Message);
        Assert.Contains("Ofset", Assert.ThrowsAny<Exception>(() => offset.GetRuntimeObject(typeof(int), new TrinketDictionary(), new CalculatorConfiguration())).Message);
    }
}
