/*
 * Expression tree node for member access. Evaluating it first evaluates the container operand,
 * then asks the resulting value for the named member through Dot. Analysis walks only the
 * container, because the member name is a plain string rather than a node.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	internal class DotAccessorNode : OperandNode
	{
		public DotAccessorNode(string memberName, OperandNode container)
		{
			if (string.IsNullOrEmpty(memberName)) throw new ArgumentException("'memberName' must not be null or empty", "memberName");
			this.ContainerNode = container;
			this.MemberName = memberName;
		}

		public OperandNode ContainerNode { get; set; }

		public string MemberName { get; private set; }

		public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
		{
			IValue container = this.ContainerNode.Evaluate(scope, library, adapter);
			return container.Dot(this.MemberName);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return this.ContainerNode.FindAllNodes(context);
		}
	}
}
