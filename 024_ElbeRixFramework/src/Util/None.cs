using System;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// The case of <see cref="IMaybe{T}"/> that holds no value. All instances of one T are equal.
    /// </summary>
    public sealed class None<T> : IMaybe<T>
    {
        public TResult Match<TResult>(Func<T, TResult> onSome, Func<TResult> onNone)
        {
            return onNone();
        }

        public override bool Equals(object obj)
        {
            return obj is None<T>;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
