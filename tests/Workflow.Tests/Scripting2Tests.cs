/*
 * Parses script expressions, type checks them against an environment in which price is a Number,
 * and evaluates them with price bound to 12.5.
 */
using Engine.Scripting2;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;

public class Scripting2Tests
{
    private static readonly IEnvironment<Value> Values = new SingletonEnvironment<Value>("price", ValueFactory.Instance.Number(12.5m));
    private static readonly IEnvironment<Symbol> Types = new SingletonEnvironment<Symbol>("price", Tau.Number.ToSymbol(UnknownOrigin.Instance));

    [Fact]
    public async Task ExpressionIsCheckedAndEvaluated()
    {
        // 12.5 > 10 picks the first branch: 12.5 * 2 gives 25.0, keeping one decimal place, so the
        // text is 'total 25.0'.
        var expression = ExpressionParser.Instance.ParseExpression("price > 10 ? 'total ' + price * 2 : 'small'");

        var check = TypeChecker.Check(expression, Types, EmptyEnvironment<IModule<Symbol>>.Instance, Tau.Text);
        var value = await Evaluator.Eval(expression, Values);

        Assert.Empty(check.Errors);
        Assert.True(value.IsText(out var text));
        Assert.Equal("total 25.0", text);
    }

    [Fact]
    public void TypeErrorIsReportedWithItsLocation()
    {
        var expression = ExpressionParser.Instance.ParseExpression("1 + price.total");

        var error = Assert.Single(TypeChecker.Check(expression, Types, EmptyEnvironment<IModule<Symbol>>.Instance, Tau.Number).Errors);

        Assert.Equal(ErrorLevel.Error, error.Item.Level);
        // Offset 4 is where price starts after '1 + ' and 15 is the string's end, so the error
        // spans price.total.
        Assert.Equal(new Location(4, 15), error.Location);
    }
}
