/*
 * Turns a parsed FlowScript expression tree into compiled nodes in postfix order. Convert maps
 * each child of an expression to an operator or operand node, recursing through dot accessors and
 * parenthesized groups. A shunting-yard pass then reorders the flat infix list. The same pass
 * checks that operands and operators alternate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Framework.Parsing;

using Node = ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxTreeNode;

namespace ElbeRix.Flow.Engine.Scripting
{
	using Compilation;

	internal static class FlowScriptASTConverter
	{
		public static ExpressionNode Convert(AbstractNode node)
		{
			var formula = node.ChildNodes().Select(n => ConvertExpressionPart(n));
			return new ExpressionNode(ConvertToPostfix(formula));
		}
		
		private static Node ConvertExpressionPart(AbstractNode node)
		{
			switch (node.Type)
			{
				case "UnaryOperator":
					return ConvertUnaryOperator(node);

				case "BinaryOperator":
					return ConvertBinaryOperator(node);

				case "Operand":
					return ConvertOperand(node);
			}

			// Any child kind other than the three handled above is rejected.
			throw new NotImplementedException();
		}

		private static OperatorNode ConvertUnaryOperator(AbstractNode node)
		{
			// Unary minus and unary times get their own operator strings so they stay distinct
			// from the binary forms. Other unary operators keep their source text.
			if (node.IsSingleToken(TokenType.Minus))
				return new OperatorNode(OperatorNode.UnaryMinunsString);
			else if (node.IsSingleToken(TokenType.Times))
				return new OperatorNode(OperatorNode.UnaryTimesString);
			else
				return new OperatorNode(node.Extract());
		}

		private static OperatorNode ConvertBinaryOperator(AbstractNode node)
		{
			return new OperatorNode(node.Extract());
		}

		private static DotAccessorNode ConvertDotAccessor(AbstractNode node)
		{
			return new DotAccessorNode(node.ChildNode("Name").Extract(),
				ConvertOperand(node.ChildNode("Operand")));
		}

		private static ParanthesizedExpressionNode ConvertParenthesized(AbstractNode node)
		{
			return new ParanthesizedExpressionNode() { ExpressionNode = Convert(node.ChildNode("Expression")) };
		}

		private static OperandNode ConvertOperand(AbstractNode node)
		{
			if (node.IsSingleToken(TokenType.StringLiteral))
				return new StringLiteralNode(node.Extract().Trim(new []{'\'', '"'}));
			else if (node.IsSingleToken(TokenType.NumberLiteral))
				return new NumericLiteralNode(node.Extract());
			else if (node.IsSingleToken(TokenType.Symbol))
				return new SymbolNode(node.Extract());
			else
			{
				AbstractNode child;
				if ((child = node.ChildNode("DotAccessor")) != null)
					return ConvertDotAccessor(child);
				else if ((child = node.ChildNode("Parenthesized")) != null)
					return ConvertParenthesized(child);
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Records the kind of the last node seen. This rejects two operands in a row, or a binary
		/// operator with no left operand.
		/// </summary>
		private enum ParserState
		{
			None,
			Operand,
			Operator,
			UnaryOperator
		}

		private static IEnumerable<Node> ConvertToPostfix(IEnumerable<Node> nodes)
		{
			var rpn = new List<Node>();
			var stack = new Stack<OperatorNode>();
			var state = ParserState.None;
			foreach (var node in nodes)
			{
				if (node is OperatorNode)
				{
					var @operator = (node as OperatorNode);
					if (@operator.IsUnary)
					{
						// A unary operator is pushed without popping anything, so it applies to
						// the next operand and is emitted when later operators or the end flush
						// the stack.
						if (state == ParserState.Operand)
							throw new SyntaxException("Unexpected operator");

						stack.Push(@operator);
						state = ParserState.UnaryOperator;
					}
					else
					{
						if (state != ParserState.Operand)
							throw new SyntaxException("Unexpected operator");

						// Popping operators of equal or higher precedence first makes binary
						// operators left-associative: a - b - c becomes a b - c -.
						var precedence = @operator.Precedence;
						while (stack.Count > 0
							&& stack.Peek().Precedence >= precedence)
						{
							rpn.Add(stack.Pop());
						}
						stack.Push(@operator);

						state = ParserState.Operator;
					}
				}
				else if (node is OperandNode)
				{
					if (state == ParserState.Operand)
					{
						throw new SyntaxException("Unexpected operand");
					}
					rpn.Add(node);
					state = ParserState.Operand;
				}
			}

			while (stack.Count > 0)
				rpn.Add(stack.Pop());

			// An empty input, or one that ends in an operator, leaves the state at something other
			// than Operand and is rejected here.
			if (state != ParserState.Operand)
				throw new SyntaxException("Expected an operand");

			return rpn;
		}
	}
}
