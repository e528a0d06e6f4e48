using System;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// An interface that defines a value that can, but must not hold a value of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the value stored</typeparam>
    public interface IMaybe<out T>
    {
        /// <summary>
        /// Pattern matches on the optional value and invokes a method with it if it's
        /// set. Otherwise invokes the <see cref="onNone"/> method.
        /// </summary>
        /// <typeparam name="TResult">Type of return value</typeparam>
        /// <param name="onSome">Invoked with the value if it's set</param>
        /// <param name="onNone">Invoked if the value is not set</param>
        /// <returns>A value of type <see cref="TResult"/>.</returns>
        TResult Match<TResult>(Func<T, TResult> onSome, Func<TResult> onNone);
    }
}
