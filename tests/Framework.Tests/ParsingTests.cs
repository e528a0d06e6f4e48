/*
 * Checks the grammar tools on a small assignment grammar: parsing text into nodes, turning an
 * unexpected token into an _error child, refusing left recursion, and generating C# parser and
 * evaluator interface code.
 */
using ElbeRix.Framework.Parsing;

namespace Framework.Tests;

public class ParsingTests
{
    /// <summary>
    /// Names starting with $ are rules, '|' separates alternatives and ';' ends a rule; the other
    /// words are matched against tokens, as the 'hi' string literal shows.
    /// </summary>
    private const string AssignmentText =
        "$Assign = Symbol Equals $Value Semicolon; $Value = NumberLiteral | StringLiteral;";

    private static readonly Grammar Assignment = Grammar.Parse(AssignmentText);

    [Fact]
    public void ParsesTextWithOwnGrammar()
    {
        var node = Parser.Parse(Assignment, "x = 'hi';");

        Assert.Equal("Assign", node.Type);
        Assert.False(node.HasError);
        Assert.Equal("'hi'", node.ChildNode("Value").Extract());
    }

    [Fact]
    public void UnexpectedTokenBecomesErrorNode()
    {
        var node = Parser.Parse(Assignment, "x = 1 2;");

        Assert.True(node.HasError);
        // Value consumes 1, so the unexpected 2 before the semicolon is what ends up in the error
        // node.
        Assert.Equal("2", node.ChildNode("_error").Extract());
    }

    [Fact]
    public void LeftRecursiveGrammarIsRejected()
    {
        // $Sum starts with itself, so the parser could never advance; the grammar is refused at
        // parse time.
        Assert.Throws<ParserException>(() => Grammar.Parse("$Sum = $Sum Plus NumberLiteral;"));
    }

    [Fact]
    public void GeneratedParserCallsSubRules()
    {
        var code = GrammarCodeGenerator.GenerateCSharpParser(AssignmentText, "AssignParser");

        Assert.Contains("(node = ParseValue(tokens, index, source)) != null", code);
    }

    [Fact]
    public void GeneratedInterfaceTakesNodeAfterOptionalItemOnce()
    {
        var code = GrammarEvaluatorInterfaceGenerator.GenerateInterface(
            "$Assign = Symbol Colon? $Value Semicolon; $Value = NumberLiteral | StringLiteral;", "IAssign", "object");

        // Value is the only rule reference in Assign, so the method takes one value even though an
        // optional Colon comes before it.
        Assert.Contains("object EvaluateAssign(object value);", code);
    }
}
