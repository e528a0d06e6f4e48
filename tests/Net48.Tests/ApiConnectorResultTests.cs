using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace Net48.Tests;

/// <summary>
/// [ApiMethod] methods whose result types are a class that refers to itself and a sequence of
/// nullable ints. Like Calculator, they are constructed with the connector's configuration.
/// </summary>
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
}

/// <summary>Assembly API connector tasks whose result type refers to itself or is a sequence of nullable numbers.</summary>
public class ApiConnectorResultTests
{
    static async Task<Trinket> Run(string operation)
    {
        var host = ConnectorTests.HostOf(ConnectorTests.CalculatorConfiguration);
        // The expression "{a}" maps the variable a, here 2, onto the operation's only parameter.
        return await host.Execute(ConnectorTests.TaskFor(host["calc"], "calc", operation, "{a}"), new Dictionary<string, Trinket> { ["a"] = NumericTrinket.Create(2) });
    }

    [Fact]
    public async Task ASelfReferencingResultTypeIsParsedAndReturned()
    {
        var node = (RecordTrinket)await Run("GrowNode");
        // 102 is the input 2 plus Offset 100 from CalculatorConfiguration. The Child node keeps
        // the bare 2.
        Assert.Equal(102m, ((NumericTrinket)node["Value"]).DecimalValue);
    }

    [Fact]
    public async Task ASequenceOfNullableNumbersBecomesAValueTable()
    {
        var table = (TableTrinket)((RecordTrinket)await Run("NullableNumbers"))["Values"];
        // A sequence of scalars becomes a one-column table with the field "value". Row 0 holds 2
        // and row 1 the null.
        Assert.Equal(new[] { "value" }, table.FieldNames);
        Assert.Equal(2m, ((NumericTrinket)(await table.GetRecord(0))["value"]).DecimalValue);
    }
}
