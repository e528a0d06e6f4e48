/*
 * Represents one operator in a parsed expression. The constructor maps the operator's source text
 * to an OperatorType, and Precedence ranks it for the parser's grouping of operations.
 * EvaluateBinary and EvaluateUnary apply it by delegating to the matching method on the operand
 * values. IsUnary fixes which of the two evaluation methods applies, and calling the wrong one
 * throws InvalidOperationException.
 */
using System;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	internal class OperatorNode : SyntaxTreeNode
	{
		public enum OperatorType
		{
			Plus,
			Minus,
			Times,
			Mod,
			Through,

			Concat,

			And,
			Or,
			Not,

			UnaryMinus,

			LessThan,
			GreaterThan,
			LessThanOrEquals,
			GreaterThanOrEquals,
			Equals,
			NotEquals,

			In
		}

		public OperatorNode(string op)
		{
			this.Operator = OperatorNode.Parse(op);
		}

		/// <summary>
		/// Token text that Parse maps to UnaryMinus, so a minus recognised as unary is carried by
		/// this distinct string instead of "-", which Parse maps to the binary Minus.
		/// </summary>
		public static string UnaryMinunsString { get { return "\x80"; } }

		/// <summary>
		/// Higher numbers bind tighter. In "a + b * c", Times (5) outranks Plus (4), so b * c
		/// groups first; in "a &lt; b AND c", the comparison (3) groups before And (1). Not and
		/// UnaryMinus rank highest at 6.
		/// </summary>
		public int Precedence
		{
			get
			{
				switch (this.Operator)
				{
					case OperatorType.And:
					case OperatorType.Or: return 1;

					case OperatorType.Equals:
					case OperatorType.NotEquals:
					case OperatorType.In: return 2;

					case OperatorType.LessThan:
					case OperatorType.GreaterThan:
					case OperatorType.LessThanOrEquals:
					case OperatorType.GreaterThanOrEquals: return 3;

					case OperatorType.Plus:
					case OperatorType.Minus:
					case OperatorType.Concat: return 4;

					case OperatorType.Times:
					case OperatorType.Mod:
					case OperatorType.Through: return 5;

					case OperatorType.Not:
					case OperatorType.UnaryMinus: return 6;

					default: throw new NotImplementedException();
				}
			}
		}

		public OperatorType Operator { get; set; }

		public bool IsUnary
		{
			get
			{
				return this.Operator == OperatorNode.OperatorType.Not || this.Operator == OperatorNode.OperatorType.UnaryMinus;
			}
		}

		/// <summary>
		/// The left operand drives dispatch: the result and any type handling come from the left
		/// value's method, which receives the right value.
		/// </summary>
		public IValue EvaluateBinary(IValue left, IValue right)
		{
			if (this.IsUnary) throw new InvalidOperationException("This operator is not binary");

			switch (this.Operator)
			{
				case OperatorType.Plus: return left.Plus(right);
				case OperatorType.Concat: return left.Concat(right);
				case OperatorType.Minus: return left.Minus(right);
				case OperatorType.Times: return left.Times(right);
				case OperatorType.Mod: return left.Mod(right);
				case OperatorType.Through: return left.Through(right);

				case OperatorType.GreaterThan: return left.GreaterThan(right);
				case OperatorType.LessThan: return left.LessThan(right);
				case OperatorType.GreaterThanOrEquals: return left.GreaterThanOrEquals(right);
				case OperatorType.LessThanOrEquals: return left.LessThanOrEquals(right);
				case OperatorType.Equals: return left.Equals(right);
				case OperatorType.NotEquals: return left.NotEquals(right);

				case OperatorType.And: return left.And(right);
				case OperatorType.Or: return left.Or(right);
				case OperatorType.In: return left.In(right);
				default: throw new NotImplementedException("Operator not implemented");
			}
		}

		public IValue EvaluateUnary(IValue operand)
		{
			if (!this.IsUnary) throw new InvalidOperationException("This operator is not unary");

			switch (this.Operator)
			{
				case OperatorType.Not: return operand.Not();
				case OperatorType.UnaryMinus: return operand.UnaryMinus();
				default: throw new NotImplementedException("Operator not implemented");
			}
		}

		public override string ToString()
		{
			return "OperatorNode: " + this.Operator.ToString();
		}

		/// <summary>
		/// Word operators match case-insensitively because the input is upper-cased first, so
		/// "mod", "Mod" and "MOD" all yield Mod; symbols are unaffected. Unknown text throws
		/// NotImplementedException.
		/// </summary>
		private static OperatorType Parse(string input)
		{
			input = input.ToUpperInvariant();
			switch (input)
			{
				case "+": return OperatorType.Plus;
				case "&": return OperatorType.Concat;
				case "-": return OperatorType.Minus;
				case "*": return OperatorType.Times;
				case "/": return OperatorType.Through;
				case "MOD": return OperatorType.Mod;
				case "AND": return OperatorType.And;
				case "OR": return OperatorType.Or;
				case "NOT": return OperatorType.Not;
				case "IN": return OperatorType.In;
				case ">": return OperatorType.GreaterThan;
				case ">=": return OperatorType.GreaterThanOrEquals;
				case "<": return OperatorType.LessThan;
				case "<=": return OperatorType.LessThanOrEquals;
				case "=": return OperatorType.Equals;
				case "!=": return OperatorType.NotEquals;
				case "\x80": return OperatorType.UnaryMinus;
				default: throw new NotImplementedException();
			}
		}
	}
}
