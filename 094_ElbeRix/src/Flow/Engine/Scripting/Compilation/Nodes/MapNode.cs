/*
 * Evaluates a source expression and reshapes its value through a record literal, passing the
 * current scope along. Node discovery walks the source first, then the mapping. Translation is
 * never offered, so this construct only runs by evaluation.
 */
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    internal class MapNode : OperandNode
    {
        #region Properties

        public ExpressionNode SourceExpressionNode { get; set; }
        public RecordLiteralNode MappingExpression { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The source is evaluated first, and its value's Map receives the unevaluated record
        /// literal together with the same scope.
        /// </summary>
        public override Analysis.IValue Evaluate(Analysis.IExpressionScope scope, Analysis.ILiteralAdapter adapter)
            => SourceExpressionNode.Evaluate(scope, adapter).Map(MappingExpression, scope);

        /// <summary>
        /// Nodes from the source come first in the sequence, then nodes from the mapping.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Analysis.ContextualizedNode> FindAllNodes(ElbeRix.Flow.Engine.Scripting.Analysis.ExpressionContext context) => SourceExpressionNode.FindAllNodes(context).Concat(MappingExpression.FindAllNodes(context));

        public override bool CanTranslate<T>(Scripting.Translation.IExpressionTranslator<T> translator, Analysis.IExpressionScope scope)
            => false;

        public override string Description => "map-as expression";
        
        #endregion
    }
}
