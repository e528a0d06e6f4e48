/*
 * Represents member access on a container operand: evaluation evaluates the container and asks the
 * resulting value for the named member through Dot. The member name is fixed and validated at
 * construction, while the container can be replaced later. The node is never translatable, and a
 * search reports the container followed by the container's own nested nodes.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class DotAccessorNode : OperandNode
    {
        public DotAccessorNode(string memberName, OperandNode container)
        {
            // Empty names are rejected here, and MemberName can only be set in this constructor.
            if (string.IsNullOrEmpty(memberName))
                throw new ArgumentException(@"'memberName' must not be null or empty", "memberName");

            ContainerNode = container;
            MemberName = memberName;
        }

        public OperandNode ContainerNode { get; set; }
        public string MemberName { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return ContainerNode.Evaluate(scope, adapter).Dot(MemberName);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The container is yielded without a parent, and the search continues in the same
            // context rather than in a child context.
            yield return new ContextualizedNode(ContainerNode);
            foreach (var innerNode in ContainerNode.FindAllNodes(context)) yield return innerNode;
        }

        public override string Description
        {
            get { return "dot accessor"; }
        }
    }
}
