/*
 * Represents one operator token in a parsed expression. The constructor maps the token text to an
 * OperatorType, ignoring case for word operators. The node then supplies its precedence and
 * whether it is unary. It dispatches evaluation to the matching IValue operation, or translation
 * to the matching IExpressionTranslator method. CanTranslate gates translation: the binary
 * operators it accepts are exactly the ones the binary Translate handles, and every other operator
 * throws there.
 */
using System;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public class OperatorNode : SyntaxTreeNode
    {
        /// <summary>
        /// Through is division, parsed from "/". Mod, Concat and In have no translator mapping.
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

        public OperatorNode(string op)
        {
            // Parse throws NotImplementedException for unknown tokens, so construction fails for
            // them.
            Operator = Parse(op);
        }

        /// <summary>
        /// Must stay the same character that Parse maps to UnaryMinus.
        /// </summary>
        public static string UnaryMinunsString
        {
            get
            {
                return "\x80"; // there is no sign for this at all
            }
        }

        /// <summary>
        /// Must match the character Parse maps to UnaryTimes. It is distinct from '*', which parses
        /// to Times.
        /// </summary>
        public static string UnaryTimesString
        {
            get
            {
                return "∗"; // looks almost the same as the normal '*'.
            }
        }

        public int Precedence
        {
            get
            {
                // Ranks run from 1 for And and Or up to 6 for the three unary operators. For
                // example, Times at 5 outranks Plus at 4, and the comparisons at 3 outrank Equals
                // at 2. Every enum value has a rank, so the default throws only for values outside
                // the enum.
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

        /// <summary>
        /// The setter is public, so the operator can be changed after construction without going
        /// through Parse.
        /// </summary>
        public OperatorType Operator { get; set; }
        
        public bool IsUnary
        {
            get
            {
                // Exactly three operators are unary. EvaluateBinary and EvaluateUnary rely on this
                // to reject the wrong arity.
                return Operator == OperatorType.Not || Operator == OperatorType.UnaryMinus || Operator == OperatorType.UnaryTimes;
            }
        }

        public bool CanTranslate<T>(IExpressionTranslator<T> translator)
        {
            // Concat and Mod are binary yet fall to the default and report false. In and all unary
            // operators, Not included, also report false.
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
                case OperatorType.UnaryMinus:
                case OperatorType.UnaryTimes:
                case OperatorType.Not:
                case OperatorType.In:
                default:
                    return false;
            }
        }

        public T Translate<T>(IExpressionTranslator<T> translator, T left, T right)
        {
            // Handles exactly the operators that CanTranslate accepts, and any other operator
            // throws NotImplementedException, so check CanTranslate first.
            switch (Operator)
            {
                case OperatorType.Equals:
                    // a = b: a == b
                    return translator.Equals(left, right);
                case OperatorType.And:
                    // a && b
                    return translator.And(left, right);
                case OperatorType.Or:
                    // a || b
                    return translator.Or(left, right);
                case OperatorType.GreaterThan:
                    // a > b
                    return translator.GreaterThan(left, right);
                case OperatorType.GreaterThanOrEquals:
                    // a >= b
                    return translator.GreaterThanOrEquals(left, right);
                case OperatorType.LessThan:
                    // a < b
                    return translator.LessThan(left, right);
                case OperatorType.LessThanOrEquals:
                    // a <= b
                    return translator.LessThanOrEquals(left, right);
                case OperatorType.NotEquals:
                    // a <> b: a != b
                    return translator.NotEquals(left, right);
                case OperatorType.Plus:
                    // a + b
                    return translator.Plus(left, right);
                case OperatorType.Minus:
                    // a - b
                    return translator.Minus(left, right);
                case OperatorType.Through:
                    // a / b
                    return translator.Through(left, right);
                case OperatorType.Times:
                    // a * b
                    return translator.Times(left, right);
                case OperatorType.Like:
                    // a like b
                    return translator.Like(left, right);
                default:
                    throw new NotImplementedException();
            }                        
        }

        public T Translate<T>(IExpressionTranslator<T> translator, T left)
        {
            // Only Not is translated. Any other operator throws an ExpressionTranslatorException
            // that names it, for example "The UnaryMinus operator".
            if (Operator == OperatorType.Not) return translator.Not(left);
            throw new ExpressionTranslatorException("The " + Operator.ToString() + " operator");
        }

        public IValue EvaluateBinary(IValue left, IValue right)
        {
            // The arity guard runs before the switch, so a unary operator such as Not gets an
            // InvalidOperationException instead of reaching the default.
            if (IsUnary)
            {
                throw new InvalidOperationException("This operator is not binary");
            }

            // Each binary operator forwards to the IValue method of the same name on the left
            // operand, with the right operand as the argument.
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
                // Cannot be reached for defined values, because all sixteen binary operators have
                // a case above.
                default:
                    throw new NotImplementedException("Operator not implemented");
            }
        }

        public IValue EvaluateUnary(IValue operand)
        {
            // Binary operators are rejected before the switch. Each unary operator forwards to the
            // operand's own method of the same name.
            if (!IsUnary)
            {
                throw new InvalidOperationException("This operator is not unary");
            }

            switch (Operator)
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

        public override string ToString()
        {
            return "OperatorNode: " + Operator.ToString();
        }

        private static OperatorType Parse(string input)
        {
            // Uppercasing lets "and", "And" and "AND" all parse as And. Symbol tokens are left
            // unchanged by it.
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
                // Both "<>" and "!=" map to NotEquals here.
                case "<>":
                case "!=": return OperatorType.NotEquals;
                case "LIKE": return OperatorType.Like;
                // The same character that UnaryMinunsString returns.
                case "\u0080": return OperatorType.UnaryMinus;
                // The same character that UnaryTimesString returns.
                case "∗": return OperatorType.UnaryTimes;
                // Any token not listed above throws, which makes the OperatorNode constructor
                // fail.
                default: throw new NotImplementedException();
            }
        }
    }
}
