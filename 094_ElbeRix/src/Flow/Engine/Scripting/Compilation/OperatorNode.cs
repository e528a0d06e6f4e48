/*
 * Parses an operator token into an OperatorType and gives it a precedence rank. It then either
 * evaluates it on IValue operands or emits it through an expression translator. Parse maps the
 * token once in the constructor. After that, every member switches on Operator. IsUnary splits the
 * operators into unary and binary, and the two Evaluate methods each reject the wrong kind before
 * dispatching. Binary translation covers exactly the operators that CanTranslate accepts. Unary
 * translation covers only Not.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public class OperatorNode : SyntaxTreeNode
    {
        /// <summary>
        /// Parse maps this same string to UnaryMinus, so the property and the parser have to change
        /// together.
        /// </summary>
        public static string UnaryMinunsString
        {
            get { return "\u0080"; }
        }

        /// <summary>
        /// This character is not the "*" that Parse maps to Times; Parse maps this one to
        /// UnaryTimes.
        /// </summary>
        public static string UnaryTimesString
        {
            get { return "∗"; }
        }

        public OperatorNode(string op)
        {
            this.Operator = Parse(op);
        }

        /// <summary>
        /// Ranks run from 1 for And/Or up to 6 for the unary operators. For example, Times gets 5
        /// and Plus gets 4, so comparing ranks puts Times above Plus in a + b * c. Any operator not
        /// listed here throws NotImplementedException.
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
                    case OperatorType.Like:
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
                    case OperatorType.UnaryTimes:

                        return 6;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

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
            UnaryTimes,
            LessThan,
            GreaterThan,
            LessThanOrEquals,
            GreaterThanOrEquals,
            Equals,
            NotEquals,
            In,
            Like
        }

        #region Properties

        public OperatorType Operator { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Exactly Not, UnaryMinus and UnaryTimes count as unary; everything else is treated as
        /// binary by EvaluateBinary.
        /// </summary>
        public bool IsUnary
        {
            get { return this.Operator == OperatorType.Not || this.Operator == OperatorType.UnaryMinus || this.Operator == OperatorType.UnaryTimes; }
        }

        /// <summary>
        /// The translator argument is not consulted: the answer depends only on the operator.
        /// Concat, Mod, In, Not, UnaryMinus and UnaryTimes report false.
        /// </summary>
        public bool CanTranslate<T>(Translation.IExpressionTranslator<T> translator)
        {
            switch (Operator)
            {
                case OperatorType.Plus:
                case OperatorType.Minus:
                case OperatorType.Times:
                case OperatorType.Through:
                case OperatorType.And:
                case OperatorType.Or:
                case OperatorType.LessThan:
                case OperatorType.GreaterThan:
                case OperatorType.LessThanOrEquals:
                case OperatorType.GreaterThanOrEquals:
                case OperatorType.Equals:
                case OperatorType.NotEquals:
                case OperatorType.Like:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each case forwards both operands, already translated, to the matching translator method.
        /// The cases match the set CanTranslate accepts. Any other operator throws
        /// NotImplementedException.
        /// </summary>
        public T Translate<T>(Translation.IExpressionTranslator<T> translator, T left, T right)
        {
            switch (Operator)
            {
                case OperatorType.Equals:
                    return translator.Equals(left, right);
                case OperatorType.And:
                    return translator.And(left, right);
                case OperatorType.Or:
                    return translator.Or(left, right);
                case OperatorType.GreaterThan:
                    return translator.GreaterThan(left, right);
                case OperatorType.GreaterThanOrEquals:
                    return translator.GreaterThanOrEquals(left, right);
                case OperatorType.LessThan:
                    return translator.LessThan(left, right);
                case OperatorType.LessThanOrEquals:
                    return translator.LessThanOrEquals(left, right);
                case OperatorType.NotEquals:
                    return translator.NotEquals(left, right);
                case OperatorType.Plus:
                    return translator.Plus(left, right);
                case OperatorType.Minus:
                    return translator.Minus(left, right);
                case OperatorType.Through:
                    return translator.Through(left, right);
                case OperatorType.Times:
                    return translator.Times(left, right);
                case OperatorType.Like:
                    return translator.Like(left, right);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only Not is handled. Any other operator, including UnaryMinus and UnaryTimes, raises
        /// ExpressionTranslatorException naming the operator.
        /// </summary>
        public T Translate<T>(Translation.IExpressionTranslator<T> translator, T left)
        {
            switch (Operator)
            {
                case OperatorType.Not:
                    return translator.Not(left);

                default:
                    throw new ExpressionTranslatorException(String.Format("The {0} operator", this.Operator.ToString()));
            }
        }

        /// <summary>
        /// Dispatches to the left operand's own method for the operator, so the left value's type
        /// decides the result.
        /// </summary>
        public IValue EvaluateBinary(IValue left, IValue right)
        {
            // This guard runs before the switch, so calling it with Not, UnaryMinus or UnaryTimes
            // fails with InvalidOperationException rather than falling through to the default
            // case.
            if (IsUnary)
                throw new InvalidOperationException("This operator is not binary");

            switch (Operator)
            {
                case OperatorType.Equals:
                    return left.Equals(right);
                case OperatorType.NotEquals:
                    return left.NotEquals(right);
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
                case OperatorType.And:
                    return left.And(right);
                case OperatorType.Or:
                    return left.Or(right);
                case OperatorType.In:
                    return left.In(right);
                case OperatorType.Like:
                    return left.Like(right);
                default:
                    throw new NotImplementedException("Operator not implemented");
            }
        }
        /// <summary>
        /// The mirror of EvaluateBinary: it rejects binary operators, then calls the matching
        /// method on the single operand.
        /// </summary>
        public IValue EvaluateUnary(IValue operand)
        {
            if (!IsUnary)
                throw new InvalidOperationException("This operator is not unary");

            switch(Operator)
            {
                case OperatorType.Not:
                    return operand.Not();
                case OperatorType.UnaryMinus:
                    return operand.UnaryMinus();
                case OperatorType.UnaryTimes:
                    return operand.UnaryTimes();
                default:
                    throw new NotImplementedException("Operator not implemented");
            }
        }
        #endregion
        #region Overriden methods

        public override string ToString()
        {
            return "OperatorNode: " + Operator.ToString();
        }

        /// <summary>
        /// Keyword matching ignores case. For example, "mod" becomes "MOD" and gives Mod, and "and"
        /// gives And. Any unknown token throws NotImplementedException, and a null input fails at
        /// ToUpperInvariant.
        /// </summary>
        static OperatorType Parse(string input)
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
                    // "/" maps to Through, the same operator the translator's Through method
                    // receives.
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
                case "LIKE":
                    return OperatorType.Like;
                // This must match the string returned by UnaryMinunsString; the symbol tokens are
                // unaffected by upper-casing.
                case "\u0080":
                    return OperatorType.UnaryMinus;
                case "∗":
                    return OperatorType.UnaryTimes;
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion
    }
}
