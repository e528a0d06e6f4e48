/*
 * Represents member access on an operand. It evaluates the container operand, then asks the
 * resulting value for the named member through Dot. Translation is never offered for this node.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Plugins.PluginManagement;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Formatting;
using ElbeRix.Flow.Engine.Interpretation;
using ElbeRix.Flow.Engine.Model.Expressions;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Translation.OData;
using ElbeRix.Flow.Engine.Scripting.Analysis.Visitors;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
	internal class DotAccessorNode : OperandNode
	{
		public DotAccessorNode(String memberName, OperandNode container)
		{
			// Only the member name is validated at construction; a null container is accepted
			// here.
			if (String.IsNullOrEmpty(memberName))
				throw new ArgumentException("'memberName' must not be null or empty", "memberName");

			ContainerNode = container;
			MemberName = memberName;
		}

		public OperandNode ContainerNode { get; set; }

		public String MemberName { get; private set; }

		public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			// The container is evaluated in the same scope and adapter. Resolving the member, and
			// failing on an unknown one, is left to Dot.
			IValue container = ContainerNode.Evaluate(scope, adapter);

			return container.Dot(MemberName);
		}

		public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return false;
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// The container node itself is yielded first, then its descendants. The accessor node
			// itself is not included.
			yield return new ContextualizedNode(ContainerNode);

			foreach (var node in ContainerNode.FindAllNodes(context))
				yield return node;
		}

		public override String Description { get { return "dot accessor"; } }
	}
}
