/*
 * Chainable null-propagating helpers: With, If, Unless and Do return null for a null receiver so a
 * chain stops quietly. Return substitutes a fallback, and Try turns any exception into a fallback.
 */
using System;

namespace ElbeRix.Common
{
	/// <summary>
	/// This class adds support for Maybe monad syntax through the use of extension methods.
	/// </summary>
	/// <example>
	/// obj.If(x => test(x))
	///		.Do(x => dosomething())
	///		.Unless(x => test(x));
	/// </example>
	public static class Monads
	{
		public static TResult With<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator)
			where TInput : class
			where TResult : class
		{
			if (o == null) return null;
			return evaluator(o);
		}

		/// <summary>
		/// Unlike With, the result may be a value type, so a null receiver yields failureValue.
		/// </summary>
		public static TResult Return<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator, TResult failureValue) where TInput : class
		{
			if (o == null) return failureValue;
			return evaluator(o);
		}

		public static TResult Try<TInput, TResult>(this TInput o, Func<TInput, TResult> func, TResult elseValue = default(TResult))
		{
			try
			{
				return func(o);
			}
			catch
			{
				return elseValue;
			}
		}

		public static TOutput As<TInput, TOutput>(this TInput o)
			where TInput : class
			where TOutput : class
		{
			return o as TOutput;
		}

		/// <summary>
		/// Passes the object on when the test holds and gives null otherwise; Unless is its
		/// inverse.
		/// </summary>
		public static TInput If<TInput>(this TInput o, Func<TInput, bool> evaluator) where TInput : class
		{
			if (o == null) return null;
			if (!evaluator(o)) return null;
			return o;
		}

		public static TInput Unless<TInput>(this TInput o, Func<TInput, bool> evaluator) where TInput : class
		{
			if (o == null) return null;
			if (!evaluator(o)) return o;
			return null;
		}

		public static TInput Do<TInput>(this TInput o, Action<TInput> action) where TInput : class
		{
			if (o == null) return null;
			action(o);
			return o;
		}
	}
}
