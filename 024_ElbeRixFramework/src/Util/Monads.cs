using System;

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
        /// otherwise is called only for a null input.
        /// </summary>
        public static T IfNull<T>(this T o, Func<T> otherwise)
        {
            return o == null ? otherwise() : o;
        }
    }
}
