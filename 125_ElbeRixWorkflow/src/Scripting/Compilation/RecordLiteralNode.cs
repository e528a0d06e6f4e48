/*
 * Evaluates each field expression in list order and passes a dictionary of names to values to the
 * literal adapter, which builds the record. Analysis walks every field expression in the same
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class RecordLiteralNode : OperandNode
    {
        public RecordLiteralNode()
        {
            Fields = new List<Field>();
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // ToDictionary throws ArgumentException when two fields share a name, so duplicate
            // names fail only at evaluation time, not when the fields are added.
            return adapter.ConvertRecord(Fields.ToDictionary(f => f.Name, f => f.ExpressionNode.Evaluate(scope, library, adapter)));
        }

        public List<Field> Fields { get; private set; } 

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Fields.SelectMany(f => f.ExpressionNode.FindAllNodes(context));
        }

        public class Field
        {
            /// <summary>
            /// A null or empty name and a null expression all raise ArgumentNullException, so every
            /// stored field has both a name and an expression.
            /// </summary>
            public Field(string name, ExpressionNode expressionNode)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name");
                }

                if (expressionNode == null)
                {
                    throw new ArgumentNullException("expressionNode");
                }

                Name = name;
                ExpressionNode = expressionNode;
            }

            public string Name { get; private set; }

            public ExpressionNode ExpressionNode { get; private set; }
        }
    }
}
