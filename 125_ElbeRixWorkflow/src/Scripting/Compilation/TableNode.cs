/*
 * Evaluates to an empty table with the listed field names, built by the literal adapter;
 * FieldNames starts as an empty list.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class TableNode : OperandNode
    {
        public TableNode()
        {
            FieldNames = new List<string>();
        }

        public List<string> FieldNames { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return adapter.ConvertEmptyTable(FieldNames);
        }
    }
}
