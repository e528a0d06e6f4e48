/*
 * Exercises the FlowScript expression language and nearby workflow pieces through their public
 * entry points: variable strings with embedded expressions, operator precedence, syntax errors,
 * tuples, line comments, the XMLGet function, removal from the trinket collection and a file box
 * factory. Each test builds its own inputs, so no state is shared and the tests can run in any
 * order. Expressions are evaluated against an empty proxy dictionary with a null second argument,
 * so only literals and built-in functions take part in them.
 */
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow;
using ElbeRix.Workflow.Factories;
using ElbeRix.Workflow.Language;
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

        // The braces hold an expression evaluated against the dictionary: with x = 4, x * 2 + 1
        // gives 9, and the text outside the braces is kept around the result.
        Assert.Equal("Total: 9", new VariableString("Total: {x * 2 + 1}").ResolveToString(trinkets));
    }

    [Fact]
    public void TimesBindsTighterThanPlus()
    {
        // Applied left to right the operators would give 9; with precedence, 2 * 3 = 6 is added to
        // 1, giving 7.
        var result = new FlowScriptExpression("1 + 2 * 3").Evaluate(new Dictionary<string, TrinketProxy>(), null);

        Assert.Equal(7m, ((NumericTrinket)result).Value);
    }

    [Fact]
    public void ExpressionEndingOnOperatorIsSyntaxError()
    {
        Assert.Throws<SyntaxException>(() => new FlowScriptExpression("1 +").Evaluate(new Dictionary<string, TrinketProxy>(), null));
    }

    [Fact]
    public void TupleEndsAtEndOfText()
    {
        // A plain tuple and one whose first element carries an AS alias must both be read up to
        // the end of the text and evaluate to a tuple.
        Assert.IsType<TupleTrinket>(new FlowScriptExpression("1, 2").Evaluate(new Dictionary<string, TrinketProxy>(), null));
        Assert.IsType<TupleTrinket>(new FlowScriptExpression("1 AS a, 2").Evaluate(new Dictionary<string, TrinketProxy>(), null));
    }

    [Fact]
    public void TupleResultFailsCheckAndLeavesExpressionUnchecked()
    {
        var expression = new FlowScriptExpression("1, 2");

        // Check rejects the tuple result by throwing, and the checked flag must stay false
        // afterwards, so a failed check does not leave the expression marked as checked.
        Assert.Throws<FlowScriptExpressionException>(() => expression.Check(new WorkflowVariableCollection()));
        Assert.False(expression.__IsChecked);
    }

    [Fact]
    public void LineCommentEndsAtLineFeed()
    {
        // The comment runs from // up to the line feed, so the 2 on the next line is still the
        // right operand: 1 + 2 = 3.
        var result = new FlowScriptExpression("1 + // one\n2").Evaluate(new Dictionary<string, TrinketProxy>(), null);

        Assert.Equal(3m, ((NumericTrinket)result).Value);
    }

    [Fact]
    public void XmlGetGivesTextOfSelectedElement()
    {
        // The second argument is an XPath that selects element b under root a; the result is that
        // element's text as a string trinket.
        var result = new FlowScriptExpression("XMLGet('<a><b>Anna</b></a>', '/a/b')").Evaluate(new Dictionary<string, TrinketProxy>(), null);

        Assert.Equal("Anna", ((StringTrinket)result).Value);
    }

    [Fact]
    public async Task RemovedTrinketIsNotFoundAndCanBeAddedAgain()
    {
        var trinkets = new WorkflowTrinkets();
        trinkets["date_default"] = new TrinketValue(new StringTrinket("2024-01-01"));
        trinkets.Remove("date_default");

        // After Remove the key must be absent, and Add with the same key must then succeed instead
        // of failing as a duplicate.
        Assert.False(trinkets.TryGetValue("date_default", out _));
        trinkets.Add("date_default", new TrinketValue(new StringTrinket("2024-02-01")));
        Assert.Equal("2024-02-01", (await trinkets["date_default"].ResolveAsync(trinkets, null)).ToString());
    }

    [Fact]
    public async Task FileBoxWithoutSourceListsFilesAlreadyUnderTarget()
    {
        // A one-row record set, with a filename column and a one-byte data stream, is placed in
        // the target variable before the file box is created.
        var added = new RecordSetTrinket(new RecordSetContract(new[] { "filename", "data" }),
            new RecordSetTrinket.SerializableRecordSetTrinketProvider(
                new List<Dictionary<string, Trinket>> { new() { ["filename"] = new StringTrinket("offer.pdf"), ["data"] = new BufferedBinaryStreamTrinket(new byte[] { 1 }) } },
                new[] { "filename", "data" }));
        var trinkets = new WorkflowTrinkets();
        trinkets["files"] = new TrinketValue(added);

        // No source is set, so the box can only build its file list from what the Target variable
        // already holds.
        var factory = new FileBoxFactory { Target = "files", Prompt = new MultilanguageString(), AllowAdd = true };
        var box = (ElbeRix.Flow.Common.Step.Controls.FileBox)await factory.CreateAsync(trinkets, new List<string> { "en" }, null);

        // The single row becomes one file reference, named after its filename column and marked as
        // new.
        var file = Assert.Single(box.FileReferences);
        Assert.Equal("offer.pdf", file.Name);
        Assert.True(file.IsNew);
    }
}
