/*
 * Evaluates a source expression and passes the reassignment list, the scope and the adapter to
 * that value's Update method. Each reassignment wraps a record literal of new field values and an
 * optional where expression. The node also reports which field names the reassignments touch, and
 * it cannot be translated.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    internal class UpdatingNode : OperandNode
    {
        public UpdatingNode()
	    {
	        Reassignments = new List<Reassignment>();
	    }
        public OperandNode SourceExpressionNode { get; set; }
        public List<Reassignment> Reassignments { get; set; }

        public IEnumerable<string> UpdatedFields
        {
            // The constructor only accepts a RecordLiteralNode, so the cast holds. Names are
            // merged across all reassignments and de-duplicated: {a, b} and {b, c} give a, b, c.
            get { return Reassignments.Select(r => r.DeltaExpression).Cast<RecordLiteralNode>().SelectMany(n=>n.Fields).Select(f=>f.Name).Distinct(); }
        }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Reassignment implements IRecordReassignment, so the cast succeeds. Here only the
            // source is evaluated; the reassignments are handed over unevaluated.
            return SourceExpressionNode.Evaluate(scope, adapter).Update(Reassignments.Cast<IRecordReassignment>(), scope, adapter);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description { get { return "updating expression"; } }

        public class Reassignment : IRecordReassignment
        {
            private readonly RecordLiteralNode deltaExpression;

            internal Reassignment(RecordLiteralNode deltaExpression)
            {
                this.deltaExpression = deltaExpression;
            }

            public ICanBeEvaluated DeltaExpression { get { return this.deltaExpression; } }
            public IEnumerable<string> UpdatedFields { get { return deltaExpression.Fields.Select(f => f.Name); } }
            /// <summary>
            /// The constructor never sets this, so it stays null unless assigned afterwards.
            /// </summary>
            public ICanBeEvaluated WhereExpressionOrNull { get; set; }
        }
    }
}
