/*
 * Turns script literals into placeholder workflow variables named "_" that keep only their shape,
 * not their value. Numbers, strings, nothing and booleans become simple variables, records become
 * record variables, empty tables keep their field names, and tuples become tuple variables.
 * `CreateNode` works the other way, rebuilding a syntax node from a variable's shape. It gives
 * simple variables an empty string literal and complex ones a record literal built recursively
 * from their members.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Designtime;

internal class WorkflowVariableLiteralAdapter : ILiteralAdapter, IReverseLiteralAdapter, IValueAdapter<WorkflowVariable>
{
    /// <summary>
    /// Both design-time scopes build their `DesigntimeFunctions` with this shared instance.
    /// </summary>
    public static WorkflowVariableLiteralAdapter Instance { get; } = new();

    /// <summary>
    /// The number itself is dropped and only the fact that it is a simple value is kept.
    /// </summary>
    public IValue ConvertNumber(decimal value)
    {
        return new WorkflowVariableValue(new SimpleVariable("_"));
    }

    public IValue ConvertString(string value)
    {
        return new WorkflowVariableValue(new SimpleVariable("_"));
    }

    public IValue ConvertRecord(Dictionary<string, IValue> dictionary)
    {
        var contents = new List<WorkflowVariable>();

        // Entries whose value is not a `WorkflowVariableValue` are skipped; for example `{a: 1}`
        // gives a record "_" with one simple member renamed to "a".
        foreach(var pair in dictionary)
        {
            if(pair.Value is WorkflowVariableValue value)
            {
                var variable = value.Variable.CloneVariable();
                variable.Name = pair.Key;
                contents.Add(variable);
            }
        }

        return new WorkflowVariableValue(new RecordVariable("_", contents));
    }

    public IValue ConvertNilRecord(IComplexContents complexContents)
    {
        return new WorkflowVariableValue(new RecordVariable("_", complexContents));
    }

    public IValue ConvertEmptyTable(IEnumerable<string> fields)
    {
        return new WorkflowVariableValue(new TableVariable("_", fields));
    }

    public IValue ConvertNothing()
    {
        return new WorkflowVariableValue(new SimpleVariable("_"));
    }

    /// <summary>
    /// `true` and `false` share this one placeholder because only the simple shape matters here.
    /// </summary>
    private static readonly WorkflowVariableValue booleanValue = new WorkflowVariableValue(new SimpleVariable("_"));

    public IValue TrueValue => booleanValue;

    public IValue FalseValue => booleanValue;

    public IValue ConvertTuple(IEnumerable<IValue> members)
    {
        // The members are ignored, so every tuple literal yields the same empty-named tuple shape.
        return new WorkflowVariableValue(new TupleVariable("_"));
    }

    /// <summary>
    /// Non-variable values, and variables whose shape gives no node, fall back to the caller's
    /// node.
    /// </summary>
    public OperandNode CreateNode(IValue value, OperandNode fallback)
    {
        if(value.IsVariable())
        {
            return CreateNode(value.AsVariable().Variable) ?? fallback;
        }

        return fallback;
    }

    private OperandNode? CreateNode(WorkflowVariable variable)
    {
        if(variable.IsSimple())
        {
            return new StringLiteralNode("");
        }

        if(variable.IsComplex())
        {
            var recordNode = ToRecordLiteralNode(variable.AsComplex().ComplexContents);
            
            // A table becomes its record of fields followed by the `UnaryTimesString` operator
            // node in one expression.
            if(variable.IsTable())
            {
                return new ExpressionNode(
                    new SyntaxTreeNode[]{ recordNode, new OperatorNode(OperatorNode.UnaryTimesString) });
            }

            return recordNode;
        }

        // Reached for variables that are neither simple nor complex.
        return null;
    }

    private RecordLiteralNode ToRecordLiteralNode(IComplexContents contents)
    {
        var node = new RecordLiteralNode();

        // Each member is turned into a node by the same recursion, so nested records give nested
        // record literals.
        node.Fields.AddRange(contents.Members.Values.Select(m => new RecordLiteralNode.Field(
            m.Name,
            new ExpressionNode(CreateNode(m)))));

        return node;
    }
}
