using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

public class FlowScriptV1Tests
{
    [Fact]
    public void VariableStringEvaluatesExpressionOnVariable()
    {
        var trinkets = new Dictionary<string, Trinket> { ["x"] = new NumericTrinket(4) };

        Assert.Equal("Total: 9", new VariableString("Total: {x * 2 + 1}").ResolveToString(trinkets));
    }

    [Fact]
    public void TimesBindsTighterThanPlus()
    {
        var result = new FlowScriptExpression("1 + 2 * 3").Evaluate(new Dictionary<string, TrinketProxy>(), null);

        Assert.Equal(7m, ((NumericTrinket)result).Value);
    }

    [Fact]
    public void ExpressionEndingOnOperatorIsSyntaxError()
    {
        Assert.Throws<SyntaxException>(() => new FlowScriptExpression("1 +").Evaluate(new Dictionary<string, TrinketProxy>(), null));
    }
}
