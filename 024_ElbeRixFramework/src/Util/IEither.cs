using System;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// An interface that defines a value that can hold a value of one of two different types.
    /// The consumer can pattern match to determine which type is stored and operate on it accordingly.
    /// </summary>
    /// <typeparam name="T1">The first alternative type</typeparam>
    /// <typeparam name="T2">The second alternative type</typeparam>
    public interface IEither<T1, T2>
    {
        /// <summary>
        /// Pattern match on the alternative types and return a value of type <see cref="TResult"/>
        /// </summary>
        /// <typeparam name="TResult">The type returned from the pattern match</typeparam>
        /// <param name="onFirst">A callback invoked if the instance holds a value of type <see cref="T1"/></param>
        /// <param name="onSecond">A callback invoked if the instance holds a value of type <see cref="T2"/></param>
        /// <returns>The type returned from the pattern match</returns>
        TResult Match<TResult>(Func<T1, TResult> onFirst, Func<T2, TResult> onSecond);
    }

    /// <summary>
    /// An interface that defines a value that can hold a value of one of three different types.
    /// The consumer can pattern match to determine which type is stored and operate on it accordingly.
    /// </summary>
    /// <typeparam name="T1">The first alternative type</typeparam>
    /// <typeparam name="T2">The second alternative type</typeparam>
    /// <typeparam name="T3">The third alternative type</typeparam>
    public interface IEither<T1, T2, T3>
    {
        /// <summary>
        /// Pattern match on the alternative types and return a value of type <see cref="TResult"/>
        /// </summary>
        /// <typeparam name="TResult">The type returned from the pattern match</typeparam>
        /// <param name="onFirst">A callback invoked if the instance holds a value of type <see cref="T1"/></param>
        /// <param name="onSecond">A callback invoked if the instance holds a value of type <see cref="T2"/></param>
        /// <param name="onThird">A callback invoked if the instance holds a value of type <see cref="T3"/></param>
        /// <returns>The type returned from the pattern match</returns>
        TResult Match<TResult>(Func<T1, TResult> onFirst, Func<T2, TResult> onSecond, Func<T3, TResult> onThird);
    }

    /// <summary>
    /// An interface that defines a value that can hold a value of one of four different types.
    /// The consumer can pattern match to determine which type is stored and operate on it accordingly.
    /// </summary>
    /// <typeparam name="T1">The first alternative type</typeparam>
    /// <typeparam name="T2">The second alternative type</typeparam>
    /// <typeparam name="T3">The third alternative type</typeparam>
    /// <typeparam name="T4">The fourth alternative type</typeparam>
    public interface IEither<T1, T2, T3, T4>
    {
        /// <summary>
        /// Pattern match on the alternative types and return a value of type <see cref="TResult"/>
        /// </summary>
        /// <typeparam name="TResult">The type returned from the pattern match</typeparam>
        /// <param name="onFirst">A callback invoked if the instance holds a value of type <see cref="T1"/></param>
        /// <param name="onSecond">A callback invoked if the instance holds a value of type <see cref="T2"/></param>
        /// <param name="onThird">A callback invoked if the instance holds a value of type <see cref="T3"/></param>
        /// <param name="onFourth">A callback invoked if the instance holds a value of type <see cref="T4"/></param>
        /// <returns>The type returned from the pattern match</returns>
        TResult Match<TResult>(Func<T1, TResult> onFirst, Func<T2, TResult> onSecond, Func<T3, TResult> onThird, Func<T4, TResult> onFourth);
    }

    /// <summary>
    /// An interface that defines a value that can hold a value of one of five different types.
    /// The consumer can pattern match to determine which type is stored and operate on it accordingly.
    /// </summary>
    /// <typeparam name="T1">The first alternative type</typeparam>
    /// <typeparam name="T2">The second alternative type</typeparam>
    /// <typeparam name="T3">The third alternative type</typeparam>
    /// <typeparam name="T4">The fourth alternative type</typeparam>
    /// <typeparam name="T5">The fifth alternative type</typeparam>
    public interface IEither<T1, T2, T3, T4, T5>
    {
        /// <summary>
        /// Pattern match on the alternative types and return a value of type <see cref="TResult"/>
        /// </summary>
        /// <typeparam name="TResult">The type returned from the pattern match</typeparam>
        /// <param name="onFirst">A callback invoked if the instance holds a value of type <see cref="T1"/></param>
        /// <param name="onSecond">A callback invoked if the instance holds a value of type <see cref="T2"/></param>
        /// <param name="onThird">A callback invoked if the instance holds a value of type <see cref="T3"/></param>
        /// <param name="onFourth">A callback invoked if the instance holds a value of type <see cref="T4"/></param>
        /// <param name="onFifth">A callback invoked if the instance holds a value of type <see cref="T5"/></param>
        /// <returns>The type returned from the pattern match</returns>
        TResult Match<TResult>(Func<T1, TResult> onFirst, Func<T2, TResult> onSecond, Func<T3, TResult> onThird, Func<T4, TResult> onFourth, Func<T5, TResult> onFifth);
    }
}
