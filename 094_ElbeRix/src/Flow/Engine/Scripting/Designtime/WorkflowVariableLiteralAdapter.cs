/*
 * Stands in for literal values while an expression is simulated at design time, keeping only their
 * shape (simple, record, table or tuple) and never the actual data. Every placeholder variable is
 * named "_". Numbers, strings and nothing all become simple variables, and true and false return
 * the same shared value. CreateNode works the other way: it turns a variable's shape back into
 * syntax nodes, recursing through record and table members.
 */
#define TRACE
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    class WorkflowVariableLiteralAdapter : ILiteralAdapter, IReverseLiteralAdapter
    {
        /// <summary>
        /// TrueValue and FalseValue both return this single instance, so the two cannot be told
        /// apart.
        /// </summary>
        private static WorkflowVariableValue booleanValue = new WorkflowVariableValue(new SimpleVariable("_"));
        private static WorkflowVariableLiteralAdapter instance = new WorkflowVariableLiteralAdapter();
        
        public static WorkflowVariableLiteralAdapter Instance = instance;

        public IValue ConvertNumber(decimal value)
        {
            return new WorkflowVariableValue(new SimpleVariable("_"));
        }

        public IValue ConvertString(string value)
        {
            return new WorkflowVariableValue(new SimpleVariable("_"));
        }

        /// <summary>
        /// Entries whose value is not a WorkflowVariableValue are dropped. Each kept entry is
        /// renamed to its dictionary key on the result of CloneVariable. For example, {"a": simple
        /// "_"} gives a record with one member named "a".
        /// </summary>
        public IValue ConvertRecord(Dictionary<string, IValue> dictionary)
        {
            List<WorkflowVariable> members = new List<WorkflowVariable>();

            foreach (var member in dictionary)
            {
                if (member.Value is WorkflowVariableValue)
                {
                    var memberVar = (member.Value as WorkflowVariableValue).Variable.CloneVariable();
                    memberVar.Name = member.Key;
                    members.Add(memberVar);
                }
            }

            return new WorkflowVariableValue(new RecordVariable("_",members));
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

        public IValue TrueValue
        {
            get { return booleanValue; }
        }

        public IValue FalseValue
        {
            get { return booleanValue; }
        }

        public IValue ConvertTuple(IEnumerable<IValue> members)
        {
            // The member values are ignored; the tuple carries no member information.
            return new WorkflowVariableValue(new TupleVariable("_"));
        }

        public OperandNode CreateNode(IValue value)
        {
            if (value.IsVariable())
            {
                WorkflowVariable wv = value.AsVariable().Variable;
                // Any simple variable becomes an empty string literal, whatever kind of literal
                // produced it.
                if (wv.IsSimple())
                    return new StringLiteralNode("");
                else if (wv.IsComplex())
                {
                    RecordLiteralNode rln = ToRecordLiteralNode(wv.AsComplex().ComplexContents);
                    if (wv.IsTable())
                        return new ExpressionNode(new SyntaxTreeNode[] { rln, new OperatorNode(OperatorNode.UnaryTimesString) });
                    return rln;
                }
            }
            // Thrown for values that are not variables, and for variables that are neither simple
            // nor complex.
            throw new NotImplementedException();
        }

        private RecordLiteralNode ToRecordLiteralNode(IComplexContents contents)
        {
            var rln = new RecordLiteralNode();
            // Each field takes the member's Name and a node built by calling CreateNode on that
            // member, so nested records and tables become nested literals. A member type that
            // CreateNode cannot handle throws from inside this projection.
            rln.Fields.AddRange(
                contents.Members.Values.Select(m =>
                        new RecordLiteralNode.Field(m.Name, new ExpressionNode(CreateNode(m.ToIValue()))))
                );
            return rln;
        }
    }
}
