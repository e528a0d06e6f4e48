/*
 * Builds a target form T from an expression, with one method per operator, literal kind, symbol
 * and function call, combining already translated operands. ICanBeEvaluated.Translate and
 * CanTranslate take this interface, and SupportsFunction lets a caller check a function name
 * before requesting FunctionCall.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Translation
{
	public interface IExpressionTranslator<T>
	{
		TypeValue ExpressionScopeType { get; }
		T Not(T expr);
		T Parenthesized(T expr);
		T Symbol(string symbol);
		T Equals(T left, T right);
		T NotEquals(T left, T right);
		T GreaterThan(T left, T right);
		T GreaterThanOrEquals(T left, T right);
		T LessThan(T left, T right);
		T LessThanOrEquals(T left, T right);
		T Plus(T left, T right);
		T Times(T left, T right);
		T Through(T left, T right);
		T Minus(T left, T right);
		T Like(T left, T right);
		T And(T left, T right);
		T Or(T left, T right);
		T String(string value);
		T Number(decimal value);
		T FunctionCall(string functionName, IEnumerable<T> arguments);
		bool SupportsFunction(string functionName);
	}
}
