/*
 * Reads a named member from the value of a container operand, evaluating the container first and
 * then calling Dot on the result. Chains such as a.b.c nest: the outer node holds c, and its
 * container node holds b.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class DotAccessorNode : OperandNode
    {
        public DotAccessorNode(string memberName, OperandNode container)
        {
            if (string.IsNullOrEmpty(memberName))
            {
                throw new ArgumentException("'memberName' must not be null or empty", "memberName");
            }

            ContainerNode = container;
            MemberName = memberName;
        }

        public OperandNode ContainerNode { get; set; }

        public string MemberName { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return ContainerNode.Evaluate(scope, library, adapter).Dot(MemberName);
        }

        /// <summary>
        /// Only the container is walked, because the member name is a plain string, not a node.
        /// </summary>
        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ContainerNode.FindAllNodes(context);
        }
    }
}
