/*
 * Represents an operator inside a postfix expression. The constructor maps the token text to an
 * operator kind, Precedence ranks the kinds, and EvaluateBinary or EvaluateUnary apply the
 * operator by calling the matching IValue method on operands that are already evaluated.
 * ExpressionNode uses IsUnary to decide which of the two to call.
 */
using System;
using Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class OperatorNode : SyntaxTreeNode
    {
        /// <summary>
        /// Through is the kind that Parse assigns to the "/" token. Not and UnaryMinus are the only
        /// unary kinds.
        /// </summary>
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
            Operator = Parse(op);
        }

        /// <summary>
        /// Returns the same text that Parse maps to UnaryMinus. This gives code that builds
        /// operator nodes a token distinct from "-", which always parses as binary Minus.
        /// </summary>
        public static string UnaryMinunsString
        {
            get { return "\u0080"; }
        }

        /// <summary>
        /// Ranks run from 1 (And, Or) to 6 (Not, UnaryMinus), and Through shares level 5 with Times
        /// and Mod. In "a + b * c", for example, Times at 5 outranks Plus at 4. Every enum member
        /// is listed, so only a value cast from outside the enum reaches the default and throws.
        /// </summary>
        public int Precedence
        {
            get
            {
                switch (Operator)
                {
                    case OperatorType.And:
                    case OperatorType.Or:
                        return 1;
                    case OperatorType.Equals:
                    case OperatorType.NotEquals:
                    case OperatorType.In:
                        return 2;
                    case OperatorType.LessThan:
                    case OperatorType.GreaterThan:
                    case OperatorType.LessThanOrEquals:
                    case OperatorType.GreaterThanOrEquals:
                        return 3;
                    case OperatorType.Plus:
                    case OperatorType.Minus:
                    case OperatorType.Concat:
                        return 4;
                    case OperatorType.Times:
                    case OperatorType.Mod:
                    case OperatorType.Through:
                        return 5;
                    case OperatorType.Not:
                    case OperatorType.UnaryMinus:
                        return 6;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// The kind can be set after construction, so Precedence, IsUnary and both evaluate methods
        /// read whatever kind is current.
        /// </summary>
        public OperatorType Operator { get; set; }

        public bool IsUnary
        {
            get
            {
                return Operator == OperatorType.Not || Operator == OperatorType.UnaryMinus;
            }
        }
        
        /// <summary>
        /// Left is the receiver and right the argument, so the order matters for Minus, Through,
        /// Mod and the comparisons: with left 7 and right 2, Minus calls Minus on 7 with 2. Calling
        /// this on a unary operator throws InvalidOperationException before any dispatch.
        /// </summary>
        public IValue EvaluateBinary(IValue left, IValue right)
        {
            if (IsUnary)
            {
                throw new System.InvalidOperationException("This operator is not binary");
            }

            switch (Operator)
            {
                case OperatorType.Plus:
                    return left.Plus(right);
                case OperatorType.Concat:
                    return left.Concat(right);
                case OperatorType.Minus:
                    return left.Minus(right);
                case OperatorType.Times:
                    return left.Times(right);
                case OperatorType.Mod:
                    return left.Mod(right);
                case OperatorType.Through:
                    return left.Through(right);
                case OperatorType.GreaterThan:
                    return left.GreaterThan(right);
                case OperatorType.LessThan:
                    return left.LessThan(right);
                case OperatorType.GreaterThanOrEquals:
                    return left.GreaterThanOrEquals(right);
                case OperatorType.LessThanOrEquals:
                    return left.LessThanOrEquals(right);
                case OperatorType.Equals:
                    return left.Equals(right);
                case OperatorType.NotEquals:
                    return left.NotEquals(right);
                case OperatorType.And:
                    return left.And(right);
                case OperatorType.Or:
                    return left.Or(right);
                case OperatorType.In:
                    return left.In(right); 
                default:
                    throw new NotImplementedException("Operator not implemented");
            }
        }

        /// <summary>
        /// Applies Not or UnaryMinus to the single operand, and rejects a binary operator before
        /// dispatch.
        /// </summary>
        public IValue EvaluateUnary(IValue operand)
        {
            if (!IsUnary)
            {
                throw new System.InvalidOperationException("This operator is not unary");
            }

            switch (Operator)
            {
                case OperatorType.Not:
                    return operand.Not();
                case OperatorType.UnaryMinus:
                    return operand.UnaryMinus();
                default:
                    throw new NotImplementedException("Operator not implemented");
            }
        }

        public override string ToString()
        {
            return "OperatorNode: " + Operator;
        }

        /// <summary>
        /// Upper-cases the text first so word operators match in any case: "mod" or "Mod" both
        /// become MOD and then Mod, while symbol tokens are unchanged. Text with no matching case
        /// throws NotImplementedException, and a null input fails on the ToUpperInvariant call.
        /// </summary>
        private static OperatorType Parse(string input)
        {
            input = input.ToUpperInvariant();

            switch (input)
            {
                case "+":
                    return OperatorType.Plus;
                case "&":
                    return OperatorType.Concat;
                case "-":
                    return OperatorType.Minus;
                case "*":
                    return OperatorType.Times;
                case "/":
                    return OperatorType.Through;
                case "MOD":
                    return OperatorType.Mod;

                case "AND":
                    return OperatorType.And;
                case "OR":
                    return OperatorType.Or;
                case "NOT":
                    return OperatorType.Not;

                case "IN":
                    return OperatorType.In;

                case ">":
                    return OperatorType.GreaterThan;
                case ">=":
                    return OperatorType.GreaterThanOrEquals;
                case "<":
                    return OperatorType.LessThan;
                case "<=":
                    return OperatorType.LessThanOrEquals;

                case "=":
                    return OperatorType.Equals;
                case "!=":
                    return OperatorType.NotEquals;

                // This text must match the one returned by UnaryMinunsString; keep the two in
                // step.
                case "\u0080":
                    return OperatorType.UnaryMinus;

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
