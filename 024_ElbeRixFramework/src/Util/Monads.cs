using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// Null-propagating helpers, so a chain of calls stops at the first null.
    /// </summary>
    public static class Monads
    {
        /// <summary>
        /// A null input gives default(TResult) without calling evaluator.
        /// </summary>
        public static TResult IfNotNull<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator)
        {
            return o == null ? default(TResult) : evaluator(o);
        }

        /// <summary>
        /// Like IfNotNull, for chains of reference types: a null input gives null.
        /// </summary>
        public static TResult With<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator)
            where TInput : class
            where TResult : class
        {
            return o == null ? null : evaluator(o);
        }

        /// <summary>
        /// failureValue is used only for a null input.
        /// </summary>
        public static TResult Return<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator, TResult failureValue)
        {
            return o == null ? failureValue : evaluator(o);
        }

        /// <summary>
        /// The evaluator's result, or failureValue when it throws.
        /// </summary>
        public static TResult Try<TInput, TResult>(TInput o, Func<TInput, TResult> evaluator, TResult failureValue)
        {
            try
            {
                return evaluator(o);
            }
            catch
            {
                return failureValue;
            }
        }

        /// <summary>
        /// Like Return, with an evaluator that completes later.
        /// </summary>
        public static async System.Threading.Tasks.Task<TResult> ReturnAsync<TInput, TResult>(this TInput o, Func<TInput, System.Threading.Tasks.Task<TResult>> evaluator, TResult failureValue)
        {
            return o == null ? failureValue : await evaluator(o);
        }

        /// <summary>
        /// action runs only for a non-null input, which is passed on.
        /// </summary>
        public static TInput Do<TInput>(this TInput o, Action<TInput> action)
        {
            if (o != null)
                action(o);
            return o;
        }

        /// <summary>
        /// A direct cast, so a value of another type throws InvalidCastException.
        /// </summary>
        public static T Cast<T>(this object o)
        {
            return (T)o;
        }

        public static bool In<T>(this T o, params T[] values)
        {
            return values.Contains(o);
        }

        /// <summary>
        /// A null element gives an empty sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(T element)
        {
            if (element != null)
                yield return element;
        }

        /// <summary>
        /// otherwise is called only for a null input.
        /// </summary>
        public static T IfNull<T>(this T o, Func<T> otherwise)
        {
            return o == null ? otherwise() : o;
        }
    }
}
