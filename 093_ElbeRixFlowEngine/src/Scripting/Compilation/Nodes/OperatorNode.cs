/*
 * Represents one operator in a compiled expression tree, turning its source token into an
 * OperatorType once at construction. The other members all switch on that enum: Precedence ranks
 * it for grouping, IsUnary splits unary from binary forms, Translate hands the operands to an
 * IExpressionTranslator, and EvaluateBinary and EvaluateUnary call the matching IValue method at
 * run time. CanTranslate has to be asked before the binary Translate, because both accept the same
 * thirteen operators and Translate throws for the rest.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class OperatorNode : SyntaxTreeNode
    {
        /// <summary>
        /// Unrecognized operator text fails here, at construction, because Parse throws
        /// NotImplementedException rather than returning a default.
        /// </summary>
        public OperatorNode(string op)
        {
            this.Operator = Parse(op);
        }

        /// <summary>
        /// Precedence, IsUnary and the evaluation methods all switch over this same set, so a new
        /// member needs a case in each of them.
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

        /// <summary>
        /// These must stay identical to the literals Parse matches, or text built from them no
        /// longer maps to UnaryMinus and UnaryTimes.
        /// </summary>
        public static string UnaryMinunsString => "\u0080";
        public static string UnaryTimesString => "∗";

        /// <summary>
        /// Six levels, from 1 for Or and And up to 6 for the unary operators. For a + b * c, Plus
        /// gives 4 and Times gives 5, so Times ranks above Plus; Mod and Through share the level of
        /// Times, and Concat shares the level of Plus. Any enum value without a case throws.
        /// </summary>
        public int Precedence
        {
            get
            {
                switch (this.Operator)
                {
                    case OperatorType.Or:
                    case OperatorType.And:
                        return 1;
                    case OperatorType.NotEquals:
                    case OperatorType.Equals:
                    case OperatorType.In:
                    case OperatorType.Like:
                        return 2;
                    case OperatorType.LessThan:
                    case OperatorType.GreaterThan:
                    case OperatorType.LessThanOrEquals:
                    case OperatorType.GreaterThanOrEquals:
                        return 3;
                    case OperatorType.Concat:
                    case OperatorType.Plus:
                    case OperatorType.Minus:
                        return 4;
                    case OperatorType.Mod:
                    case OperatorType.Times:
                    case OperatorType.Through:
                        return 5;
                    case OperatorType.Not:
                    case OperatorType.UnaryMinus:
                    case OperatorType.UnaryTimes:
                        return 6;
                    default: throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// The setter is public, and nothing caches a result, so changing it after construction
        /// changes Precedence, IsUnary and every switch below.
        /// </summary>
        public OperatorType Operator { get; set; }

        /// <summary>
        /// Not, UnaryMinus and UnaryTimes are the only unary operators; the evaluation methods use
        /// this to pick which exception to throw.
        /// </summary>
        public bool IsUnary => this.Operator == OperatorType.Not || this.Operator == OperatorType.UnaryMinus || this.Operator == OperatorType.UnaryTimes;

        /// <summary>
        /// Decides from the operator alone; the translator argument is not consulted. Concat, Mod,
        /// In and the three unary operators return false.
        /// </summary>
        public bool CanTranslate<T>(Translation.IExpressionTranslator<T> translator)
        {
            switch (this.Operator)
            {
                case OperatorType.Plus:
                case OperatorType.Minus:
                case OperatorType.Times:
                case OperatorType.Through:
                case OperatorType.And:
                case OperatorType.Or:
                case OperatorType.GreaterThan:
                case OperatorType.GreaterThanOrEquals:
                case OperatorType.LessThan:
                case OperatorType.LessThanOrEquals:
                case OperatorType.Equals:
                case OperatorType.NotEquals:
                case OperatorType.Like:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each case passes the already translated operands to the translator method of the same
        /// name, left operand first.
        /// </summary>
        public T Translate<T>(Translation.IExpressionTranslator<T> translator, T left, T right)
        {
            switch (this.Operator)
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
        /// Only Not has a unary translation; UnaryMinus, UnaryTimes or any binary operator reach
        /// the else branch and raise ExpressionTranslatorException carrying the operator name.
        /// </summary>
        public T Translate<T>(Translation.IExpressionTranslator<T> translator, T left)
        {
            if (this.Operator == OperatorType.Not)
            {
                return translator.Not(left);
            }
            else
            {
                throw new Translation.ExpressionTranslatorException($"The {this.Operator.ToString()} operator");
            }
        }

        /// <summary>
        /// Dispatches to the left operand's method, so the left value decides how the operation
        /// behaves for its type. Plus, Concat and In are awaited; every other case completes
        /// synchronously.
        /// </summary>
        public async ValueTask<IValue> EvaluateBinary(IValue left, IValue right)
        {
            switch (this.Operator)
            {
                case OperatorType.Equals: return left.Equals(right);
                case OperatorType.NotEquals: return left.NotEquals(right);
                case OperatorType.Plus: return await left.Plus(right);
                case OperatorType.Concat: return await left.Concat(right);
                case OperatorType.Minus: return left.Minus(right);
                case OperatorType.Times: return left.Times(right);
                case OperatorType.Mod: return left.Mod(right);
                case OperatorType.Through: return left.Through(right);
                case OperatorType.GreaterThan: return left.GreaterThan(right);
                case OperatorType.LessThan: return left.LessThan(right);
                case OperatorType.GreaterThanOrEquals: return left.GreaterThanOrEquals(right);
                case OperatorType.LessThanOrEquals: return left.LessThanOrEquals(right);
                case OperatorType.And: return left.And(right);
                case OperatorType.Or: return left.Or(right);
                case OperatorType.In: return await left.In(right);
                case OperatorType.Like: return left.Like(right);
                // Unary operators land here and get InvalidOperationException;
                // NotImplementedException is for a binary operator without a case.
                default: throw this.IsUnary ? new InvalidOperationException("This operator is not binary") : new NotImplementedException("Operator not implemented");
            }
        }

        public IValue EvaluateUnary(IValue operand)
        {
            switch (this.Operator)
            {
                case OperatorType.Not: return operand.Not();
                case OperatorType.UnaryMinus: return operand.UnaryMinus();
                case OperatorType.UnaryTimes: return operand.UnaryTimes();
                default: throw !this.IsUnary ? new InvalidOperationException("This operator is not unary") : new NotImplementedException("Operator not implemented");
            }
        }

        public override string ToString()
        {
            return $"OperatorNode: {this.Operator.ToString()}";
        }

        /// <summary>
        /// Exact symbols are tried first, case-sensitively; only if none matches is the input
        /// upper-cased with the invariant culture for the word operators, so "like", "Like" and
        /// "LIKE" all yield Like. Mod has only the word form.
        /// </summary>
        private static OperatorType Parse(string input)
        {
            switch (input)
            {
                case "+": return OperatorType.Plus;
                case "-": return OperatorType.Minus;
                case "*": return OperatorType.Times;
                case "/": return OperatorType.Through;
                case "&": return OperatorType.Concat;
                case "<": return OperatorType.LessThan;
                case ">": return OperatorType.GreaterThan;
                case "<=": return OperatorType.LessThanOrEquals;
                case ">=": return OperatorType.GreaterThanOrEquals;
                case "=": return OperatorType.Equals;
                case "!=": return OperatorType.NotEquals;
                case "\u0080": return OperatorType.UnaryMinus;
                case "∗": return OperatorType.UnaryTimes;
            }
            // A null input matches no case above and then throws NullReferenceException here,
            // before reaching the final throw.
            switch (input.ToUpperInvariant())
            {
                case "OR": return OperatorType.Or;
                case "AND": return OperatorType.And;
                case "NOT": return OperatorType.Not;
                case "IN": return OperatorType.In;
                case "LIKE": return OperatorType.Like;
                case "MOD": return OperatorType.Mod;
            }

            throw new NotImplementedException();
        }
    }
}
