/*
 * Evaluates a table declaration by passing its field names to the adapter's ConvertEmptyTable, so
 * only the field names come from this node. It cannot be translated.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class TableNode : OperandNode
    {
        public TableNode()
        {
            FieldNames = new List<string>();
        }

        public List<string> FieldNames { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return adapter.ConvertEmptyTable(this.FieldNames);
        }

        public override bool CanTranslate<T>(ElbeRix.Flow.Engine.Scripting.Translation.IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description { get { return "table declaration"; } }
    }
}
